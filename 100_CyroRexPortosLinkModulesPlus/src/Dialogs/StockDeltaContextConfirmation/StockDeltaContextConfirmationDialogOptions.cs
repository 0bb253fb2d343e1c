/*
 * Bundles what the stock-delta confirmation dialog needs to display: a title, a description, the
 * stock delta context whose counts are summarized, and an optional label for the confirming
 * button. The constructor rejects a null, empty or whitespace title or description and a null
 * context, so every constructed instance has all three.
 */
using CyroRex.Portos.Link.Modules.Plus.Models;

namespace CyroRex.Portos.Link.Modules.Plus.Dialogs.StockDeltaContextConfirmation
{
    internal sealed class StockDeltaContextConfirmationDialogOptions
    {
        public StockDeltaContextConfirmationDialogOptions(
            string title,
            string description,
            IStockDeltaContext stockDeltaContext,
            string? positiveActionName = null)
        {
            if (string.IsNullOrWhiteSpace(title))
            {
                throw new System.ArgumentException($"'{nameof(title)}' cannot be null or whitespace.", nameof(title));
            }

            if (string.IsNullOrWhiteSpace(description))
            {
                throw new System.ArgumentException($"'{nameof(description)}' cannot be null or whitespace.", nameof(description));
            }

            Title = title;
            Description = description;
            StockDeltaContext = stockDeltaContext ?? throw new System.ArgumentNullException(nameof(stockDeltaContext));
            // Null is allowed here; the view model then substitutes its own fallback label.
            PositiveActionName = positiveActionName;
        }

        public string Title { get; }
        public string Description { get; }
        public IStockDeltaContext StockDeltaContext { get; }
        public string? PositiveActionName { get; }
    }
}
