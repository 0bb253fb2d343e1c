/*
 * Presents user interactions through the MaterialDesign DialogHost or the snackbar queue.
 * Confirmations and notifications are awaited until closed, snackbar messages are queued, and
 * activity dialogs are opened without waiting and returned as tokens. Each dialog method builds a
 * view model from the caller's context, wraps it in its view and passes the view to
 * DialogHost.Show. The activity tokens keep a reference to the shown view so the caller can close
 * that dialog later, and the progress variant also hands out the view model's progress sink.
 */
using MaterialDesignThemes.Wpf;
using CyroRex.PrismWpfExtensions.Helpers;
using CyroRex.Portos.Link.Infrastructure.Services;
using CyroRex.Portos.Link.Modules.InteractionModule.ViewModels;
using CyroRex.Portos.Link.Modules.InteractionModule.Views;
using System;
using System.Windows;

namespace CyroRex.Portos.Link.Modules.InteractionModule.Services
{
    internal class InteractionService : IInteractionService
    {
        private readonly ISnackbarMessageQueue snackbarQueue;

        public InteractionService(ISnackbarMessageQueue snackbarQueue)
        {
            // The queue is required; a null one fails at construction rather than at the first
            // snackbar.
            this.snackbarQueue = snackbarQueue ?? throw new ArgumentNullException(nameof(snackbarQueue));
        }

        public async System.Threading.Tasks.Task<bool?> RaiseConfirmationAsync(ConfirmationContext context)
        {
            var viewModel = new ConfirmationViewModel(context);
            var view = new ConfirmationView(viewModel);
            // The awaited result is the parameter the dialog was closed with. It must be a bool or
            // null, since any other value fails this cast.
            return (bool?)await DialogHost.Show(view);
        }

        public async System.Threading.Tasks.Task RaiseNotificationAsync(NotificationContext context)
        {
            var viewModel = new NotificationViewModel(context);
            var view = new NotificationView(viewModel);
            await DialogHost.Show(view);
        }

        public System.Threading.Tasks.Task RaiseSnackbarAsync(SnackbarContext context)
        {
            if (context is null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            if (context.Action is null)
            {
                // Without an action only the message is queued. With one, the action's title
                // labels the snackbar button and its handler is passed along with it.
                snackbarQueue.Enqueue(context.Message);
            }
            else
            {
                snackbarQueue.Enqueue(context.Message, context.Action.Title, context.Action.Handler);
            }
            // Enqueueing does not wait for the snackbar to appear, so a finished task is returned.
            return System.Threading.Tasks.Task.CompletedTask;
        }

        public System.Threading.Tasks.Task<IActivityTerminationToken> RaiseActivityAsync(ActivityContext context)
        {
            if (context is null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            var viewModel = new ActivityViewModel(context);
            var view = new ActivityView(viewModel);
            // The Show task is discarded so the method returns while the dialog is still open. The
            // dialog stays up until the token's TerminateActivity closes it.
            _ = DialogHost.Show(view);
            return System.Threading.Tasks.Task.FromResult<IActivityTerminationToken>(new ActivityTerminationToken(view));
        }

        public System.Threading.Tasks.Task<IProgressActivityTerminationToken> RaiseProgressActivityAsync(ActivityContext context)
        {
            if (context is null)
            {
                throw new ArgumentNullException(nameof(context));
            }

            var viewModel = new ProgressActivityViewModel(context);
            var view = new ProgressActivityView(viewModel);
            _ = DialogHost.Show(view);
            // The token exposes the view model's Progress, so reports made by the caller update
            // the dialog's percentage and message.
            return System.Threading.Tasks.Task.FromResult<IProgressActivityTerminationToken>(new ProgressActivityTerminationToken(view, viewModel.Progress));
        }

        private class ProgressActivityTerminationToken : ActivityTerminationToken, IProgressActivityTerminationToken
        {
            public ProgressActivityTerminationToken(IInputElement inputElement, IProgress<ProgressValue> progress) : base(inputElement)
            {
                Progress = progress ?? throw new ArgumentNullException(nameof(progress));
            }

            public IProgress<ProgressValue> Progress { get; }
        }

        private class ActivityTerminationToken : IActivityTerminationToken
        {
            /// <summary>
            /// The shown view, used as the element from which the close command routes up to its
            /// DialogHost.
            /// </summary>
            private readonly IInputElement elementToHide;

            public ActivityTerminationToken(IInputElement elementToHide)
            {
                if (elementToHide is null)
                {
                    throw new ArgumentNullException(nameof(elementToHide));
                }

                this.elementToHide = elementToHide;
            }

            public void TerminateActivity()
            {
                // Executing CloseDialogCommand with the view as target closes the dialog hosting
                // that view. The call is wrapped in DispatcherHelper.InvokeOnUI because WPF
                // elements may only be used on the thread that owns them.
                DispatcherHelper.InvokeOnUI(() => DialogHost.CloseDialogCommand.Execute(null, elementToHide));
            }
        }
    }
}
