/*
 * Gives awaitable versions of the dialog service's modal and modeless show calls. Each one makes
 * the show call on the UI thread through DispatcherHelper, and its task completes when the service
 * invokes the result callback.
 */
using System;
using System.Threading.Tasks;
using CyroRex.PrismWpfExtensions.Helpers;

namespace Prism.Services.Dialogs
{
    public static class IDialogServiceExtensions
    {
        public static Task<IDialogResult> ShowDialogAsync(this IDialogService self, string name, IDialogParameters parameters)
        {
            // A null service throws here at the call rather than faulting the returned task.
            if (self is null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            return TaskHelper.TaskifyCallbackMethod<IDialogResult>(callbackAction =>
            {
                // From a background thread this blocks until the UI thread has made the show call;
                // otherwise it runs inline.
                DispatcherHelper.InvokeOnUI(() =>
                {
                    self.ShowDialog(name, parameters, callbackAction);
                });
            });
        }

        public static Task<IDialogResult> ShowAsync(this IDialogService self, string name, IDialogParameters parameters)
        {
            if (self is null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            return TaskHelper.TaskifyCallbackMethod<IDialogResult>(callbackAction =>
            {
                DispatcherHelper.InvokeOnUI(() =>
                {
                    self.Show(name, parameters, callbackAction);
                });
            });
        }
    }
}
