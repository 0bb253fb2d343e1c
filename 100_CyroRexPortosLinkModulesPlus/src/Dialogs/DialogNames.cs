/*
 * Dialog names; the value of each constant equals its own identifier, through nameof.
 */
namespace CyroRex.Portos.Link.Modules.Plus.Dialogs;

internal static class DialogNames
{
    public const string StockDeltaContextConfirmationDialog = nameof(StockDeltaContextConfirmationDialog);
}
