/*
 * Backs the busy dialog. It shows a message and an optional cancel button that signals the
 * CancellationTokenSource supplied in the ActivityContext, which the caller holds as well.
 */
using CyroRex.Portos.Link.Common.ViewModels;
using CyroRex.Portos.Link.Infrastructure.Services;
using Prism.Commands;
using System.Threading;
using System.Windows.Input;

namespace CyroRex.Portos.Link.Modules.InteractionModule.ViewModels
{
    public class ActivityViewModel : ViewModelBase
    {
        private string message;
        private string cancelActionName;
        private readonly CancellationTokenSource cts;
        private readonly DelegateCommand cancelCommand;

        public ActivityViewModel(ActivityContext context)
        {
            Message = context.Message;
            CancelActionName = context.CancelActionName;
            cts = context.CancellationTokenSource;
            cancelCommand = new DelegateCommand(OnCancel, CanCancel);
        }

        public string Message
        {
            get { return message; }
            set { SetValue(ref message, value); }
        }

        public string CancelActionName
        {
            get { return cancelActionName; }
            set { SetValue(ref cancelActionName, value); }
        }

        /// <summary>
        /// A context without a CancellationTokenSource produces a dialog that cannot be cancelled.
        /// </summary>
        public bool IsCancellable
        {
            get { return cts != null; }
        }

        public ICommand CancelCommand
        {
            get { return cancelCommand; }
        }

        private void OnCancel()
        {
            cts?.Cancel();
            // After cancelling, CanCancel turns false, so refreshing CanExecute disables the
            // button and blocks a second press.
            cancelCommand.RaiseCanExecuteChanged();
        }

        private bool CanCancel()
        {
            // Also false when the source was already cancelled elsewhere before the dialog
            // appeared.
            return cts != null && !cts.IsCancellationRequested;
        }
    }
}
