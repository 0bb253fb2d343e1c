/*
 * One summary row: a name, with counts of the items to create, update and delete.
 */
namespace CyroRex.Portos.Link.Modules.Plus.Dialogs.StockDeltaContextConfirmation;

internal interface IStockDeltaContextSummaryItem
{
    string Name { get; }

    int ItemsToCreateCount { get; }

    int ItemsToUpdateCount { get; }

    int ItemsToDeleteCount { get; }
}
