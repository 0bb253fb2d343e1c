/*
 * Offers a stock as an option, labelled with its description followed by its name in parentheses.
 */
using CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.Link.ExportModules.StockItemStats.ViewModels
{
	internal class StockOption : SelectionOption<Stock>
	{
		public StockOption(Stock stock) : base(stock, $"{stock.Description} ({stock.Name})") { }
	}
}
