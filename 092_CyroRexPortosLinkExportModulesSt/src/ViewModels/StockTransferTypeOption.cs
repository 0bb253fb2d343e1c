/*
 * Offers a stock transfer type as an option, labelled with the text from GetDescription.
 */
using CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.Link.ExportModules.StockItemStats.ViewModels
{
	internal class StockTransferTypeOption : SelectionOption<StockTransferType>
	{
		public StockTransferTypeOption(StockTransferType value) : base(value, value.GetDescription()) { }
	}
}
