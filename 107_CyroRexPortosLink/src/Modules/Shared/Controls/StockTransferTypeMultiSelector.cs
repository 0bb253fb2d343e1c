using System.Collections.Generic;
using System.Linq;
using CyroRex.Collections.Extensions;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Shared.Controls;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;

namespace CyroRex.Portos.Link.Modules.Shared.Controls
{
    public interface IStockTransferTypeMultiSelector : IMultiSelector<StockTransferType>
    {
    }

    /// <summary>
    /// Selects stock transfer types out of the given ones, each labelled by its description.
    /// </summary>
    public sealed class StockTransferTypeMultiSelector : MultiSelector<StockTransferType>, IStockTransferTypeMultiSelector
    {
        public StockTransferTypeMultiSelector(IEnumerable<StockTransferType> types)
        {
            Options.AddRange(types.Select(i => new SelectOption<StockTransferType>(i, i.GetDescription())));
        }
    }
}
