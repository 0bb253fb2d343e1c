/*
 * Switches that notify on property change, one for each entity kind, used to choose what a delete
 * affects.
 */
using CyroRex.Portos.Link.Modules.Plus.Models;
using System.ComponentModel;

namespace CyroRex.Portos.Link.Modules.Plus.ViewModels;

internal interface IDeleteStockOptionsViewModel : INotifyPropertyChanged
{
    bool ArticleCategories { get; set; }

    bool Companies { get; set; }

    bool OrderEndpoints { get; set; }

    bool Plus { get; set; }

    bool Stocks { get; set; }

    bool Vats { get; set; }

    /// <summary>
    /// Combines the six switches into a single StockContextMaskOptions flag mask.
    /// </summary>
    StockContextMaskOptions GetModel();

    void Clear();
}
