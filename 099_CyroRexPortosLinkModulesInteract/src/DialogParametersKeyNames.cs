/*
 * Constant keys for values passed in dialog parameters; each key's string is the constant's own
 * name.
 */
namespace CyroRex.Portos.Link.Modules.Interactivity;

internal static class DialogParametersKeyNames
{
    public const string BatchResultDialogOptions = nameof(BatchResultDialogOptions);
    public const string PluSelectDialogOptions = nameof(PluSelectDialogOptions);
    public const string Plu = nameof(Plu);
}
