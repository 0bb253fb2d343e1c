/*
 * Keys for dialog parameters; the value of each constant equals its own identifier, through
 * nameof.
 */
namespace CyroRex.Portos.Link.Modules.Plus.Dialogs;

internal static class DialogParameterKeys
{
    public const string StockDeltaContextConfirmationDialogOptions = nameof(StockDeltaContextConfirmationDialogOptions);
}
