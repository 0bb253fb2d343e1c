/*
 * Supplies a view model with fixed sample content for the stock-delta confirmation dialog, so the
 * view can be shown without a real stock delta context. Everything is set once in the constructor:
 * the title, description, button text and six summary rows. The rows come in the same order as in
 * the real view model, with hand-written counts instead of counts taken from a delta collection.
 */
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace CyroRex.Portos.Link.Modules.Plus.Dialogs.StockDeltaContextConfirmation.Mocks
{
    internal sealed class StockDeltaContextConfirmationDialogViewModelMock
        : DialogAwareMock,
        IStockDeltaContextConfirmationDialogViewModel
    {
        public StockDeltaContextConfirmationDialogViewModelMock()
        {
            Title = "Hromadná aktualizácia skladu";
            Description = "Naozaj si prajete spustiť hromadnú aktualizáciu? Táto operácia je nevratná.";
            PositiveActionName = "Áno, viem čo robím, pokračovať";

            // Rows are built through the constructor rather than
            // StockDeltaContextSummaryItem.Create, so no DeltaCollection is needed. The names
            // match those the real view model uses.
            IEnumerable<IStockDeltaContextSummaryItem> items = new[]
            {
                new StockDeltaContextSummaryItem(
                    name: "Tovary",
                    itemsToCreateCount: 14,
                    itemsToUpdateCount: 23,
                    itemsToDeleteCount: 9),
                new StockDeltaContextSummaryItem(
                    name: "Tovarové skupiny",
                    itemsToCreateCount: 4,
                    itemsToUpdateCount: 6,
                    itemsToDeleteCount: 2),
                new StockDeltaContextSummaryItem(
                    name: "Sklady",
                    itemsToCreateCount: 0,
                    itemsToUpdateCount: 2,
                    itemsToDeleteCount: 1),
                new StockDeltaContextSummaryItem(
                    name: "Objednávkové zariadenia",
                    itemsToCreateCount: 0,
                    itemsToUpdateCount: 0,
                    itemsToDeleteCount: 0),
                new StockDeltaContextSummaryItem(
                    name: "Obchodní partneri",
                    itemsToCreateCount: 0,
                    itemsToUpdateCount: 0,
                    itemsToDeleteCount: 24),
                new StockDeltaContextSummaryItem(
                    name: "Sadzby DPH",
                    itemsToCreateCount: 0,
                    itemsToUpdateCount: 2,
                    itemsToDeleteCount: 0)
            };

            // The collection is filled once and never changed, since OnDialogOpened in the base
            // class does nothing.
            Items = new ObservableCollection<IStockDeltaContextSummaryItem>(items);
        }

        public string Description { get; }

        public string PositiveActionName { get; }

        public ObservableCollection<IStockDeltaContextSummaryItem> Items { get; }
    }
}
