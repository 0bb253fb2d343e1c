/*
 * Prism dialog view model that shows a description and an observable list of summary rows, so that
 * the user can confirm a pending delta context.
 */
using System.Collections.ObjectModel;
using Prism.Services.Dialogs;

namespace CyroRex.Portos.Link.Modules.Plus.Dialogs.StockDeltaContextConfirmation;

internal interface IStockDeltaContextConfirmationDialogViewModel : IDialogAware
{
    ObservableCollection<IStockDeltaContextSummaryItem> Items { get; }

    string Description { get; }
}
