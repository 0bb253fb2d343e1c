/*
 * Stores and retrieves a StockDeltaContextConfirmationDialogOptions object in Prism dialog
 * parameters under one fixed string key. This lets the caller that opens the dialog and the
 * dialog's view model agree on where the options live. The three getters differ only in how a
 * missing entry is handled: a boolean try, a null result, or an exception.
 */
using System.Diagnostics.CodeAnalysis;
using CyroRex.Portos.Link.Modules.Plus.Dialogs.StockDeltaContextConfirmation;
using Prism.Services.Dialogs;

namespace CyroRex.Portos.Link.Modules.Plus.Dialogs
{
    internal static class DialogParametersExtensions
    {
        public static bool TryGetStockDeltaContextConfirmationDialogOptions(
            this IDialogParameters self,
            [NotNullWhen(true)] out StockDeltaContextConfirmationDialogOptions? options)
        {
            // A key that is present but holds null counts as missing, which is what lets the
            // NotNullWhen(true) annotation hold.
            return self.TryGetValue("StockDeltaContextConfirmationDialogOptions", out options) && options != null;
        }

        public static StockDeltaContextConfirmationDialogOptions? GetStockDeltaContextConfirmationDialogOptionsOrDefault(this IDialogParameters self)
        {
            TryGetStockDeltaContextConfirmationDialogOptions(self, out var options);

            return options;
        }

        public static StockDeltaContextConfirmationDialogOptions GetStockDeltaContextConfirmationDialogOptions(
            this IDialogParameters self)
        {
            if (self.TryGetStockDeltaContextConfirmationDialogOptions(out var options))
            {
                return options;
            }

            throw new System.InvalidOperationException($"The parameter '{nameof(StockDeltaContextConfirmationDialogOptions)}' was not found in dialog parameters.");
        }

        public static IDialogParameters SetStockDeltaContextConfirmationDialogOptions(
            this IDialogParameters self,
            StockDeltaContextConfirmationDialogOptions options)
        {
            if (self == null)
            {
                throw new System.ArgumentNullException(nameof(self));
            }

            // The same parameters instance is returned so calls can be chained.
            self.Add("StockDeltaContextConfirmationDialogOptions", options);

            return self;
        }
    }
}
