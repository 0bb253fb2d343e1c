namespace CyroRex.PrismWpfApp.Core.Dialogs;

/// <summary>
/// A window told when a dialog it owns opens and closes.
/// </summary>
public interface IDialogHostAware
{
    void OnDialogOpened();

    void OnDialogClosed();
}
