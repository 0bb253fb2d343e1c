/*
 * Extends the Prism dialog service so a modal dialog can be opened without blocking the caller,
 * returning a token that closes it. BeginShowDialog builds the window in three steps (create it,
 * hook its events to the callback, then load its content), passes ShowDialog to the dispatcher
 * helper, and returns a token at once. Disposing the token closes that window on the UI thread,
 * and only the first Dispose has any effect.
 */
using CyroRex.PrismWpfExtensions.Helpers;

using Prism.Ioc;
using Prism.Services.Dialogs;


namespace CyroRex.PrismWpfApp.Core.Dialogs;

public sealed class DialogServiceEx : DialogService
{
    public DialogServiceEx(IContainerExtension containerExtension)
        : base(containerExtension)
    {
    }

    public IDisposable BeginShowDialog(string name, IDialogParameters parameters, Action<IDialogResult> callback, string? windowName = null)
    {
        var dialogWindow = ConfigureDialog(name, parameters, callback, windowName);

        DispatcherHelper.BeginInvokeOnUI(() => dialogWindow.ShowDialog());

        return new CloseDialogToken(dialogWindow);
    }

    private IDialogWindow ConfigureDialog(
        string name,
        IDialogParameters parameters,
        Action<IDialogResult> callback,
        string? windowName = null)
    {
        var dialogWindow = CreateDialogWindow(windowName);
        ConfigureDialogWindowEvents(dialogWindow, callback);
        ConfigureDialogWindowContent(name, dialogWindow, parameters);
        return dialogWindow;
    }

    private sealed class CloseDialogToken : IDisposable
    {
        private bool isDisposed = false;
        private readonly IDialogWindow dialogToClose;

        public CloseDialogToken(IDialogWindow dialogToClose)
        {
            this.dialogToClose = dialogToClose ?? throw new ArgumentNullException(nameof(dialogToClose));
        }

        public void Dispose()
        {
            if (!isDisposed)
            {
                // The flag is set before closing, so a second Dispose call does nothing.
                isDisposed = true;
                DispatcherHelper.InvokeOnUI(() => dialogToClose.Close());
            }
        }
    }
}
