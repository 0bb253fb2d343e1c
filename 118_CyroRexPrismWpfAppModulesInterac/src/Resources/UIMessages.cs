namespace CyroRex.PrismWpfApp.Modules.Interactivity.Resources;

/// <summary>
/// Default captions of the dialogs' buttons and messages.
/// </summary>
internal static class UIMessages
{
    public const string DefaultPositiveActionName = "Áno";
    public const string DefaultNegativeActionName = "Nie";
    public const string DefaultCancelActionName = "Zrušiť";
    public const string DefaultConfirmationActionName = "OK";
    public const string DefaultActivityMessage = "Prosím, čakajte…";
}
