/*
 * Holds the texts and allowed buttons of a confirmation dialog, and derives one enabled flag per
 * button from the ConfirmationButtons flags value. The view model listens to its own
 * PropertyChanged events. A change to Buttons therefore also announces the three derived flags to
 * bindings.
 */
using CyroRex.Portos.Link.Common.ViewModels;
using CyroRex.Portos.Link.Infrastructure.Services;
using System.ComponentModel;

namespace CyroRex.Portos.Link.Modules.InteractionModule.ViewModels
{
    public class ConfirmationViewModel : ViewModelBase
    {
        private string title;
        private string message;
        private string positiveActionName;
        private string negativeActionName;
        private string cancelActionName;
        private ConfirmationButtons buttons;


        public ConfirmationViewModel()
        {
            // Subscribing here covers both constructors, since the context constructor chains to
            // this one.
            PropertyChanged += ConfirmationViewModel_PropertyChanged;
        }

        public ConfirmationViewModel(ConfirmationContext context) : this()
        {
            // Fields are written directly, so no change notifications are raised while the context
            // is copied in.
            title = context.Title;
            message = context.Message;
            positiveActionName = context.PositiveActionName;
            negativeActionName = context.NegativeActionName;
            cancelActionName = context.CancelActionName;
            buttons = context.Buttons;
        }

        public string Title
        {
            get { return title; }
            set { SetValue(ref title, value); }
        }

        public string Message
        {
            get { return message; }
            set { SetValue(ref message, value); }
        }

        public string PositiveActionName
        {
            get { return positiveActionName; }
            set { SetValue(ref positiveActionName, value); }
        }

        public string NegativeActionName
        {
            get { return negativeActionName; }
            set { SetValue(ref negativeActionName, value); }
        }

        public string CancelActionName
        {
            get { return cancelActionName; }
            set { SetValue(ref cancelActionName, value); }
        }

        public ConfirmationButtons Buttons
        {
            get { return buttons; }
            set { SetValue(ref buttons, value); }
        }

        public bool IsPositiveActionEnabled
        {
            // Each flag is read from Buttons. With Buttons set to Yes | No, the positive and
            // negative actions are enabled and cancel is not.
            get { return Buttons.HasFlag(ConfirmationButtons.Yes); }
        }

        public bool IsNegativeActionEnabled
        {
            get { return Buttons.HasFlag(ConfirmationButtons.No); }
        }

        public bool IsCancelActionEnabled
        {
            get { return Buttons.HasFlag(ConfirmationButtons.Cancel); }
        }

        private void ConfirmationViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The Is...Enabled properties have no setters, so this handler is the only place their
            // change is announced.
            if (e.PropertyName == nameof(Buttons))
            {
                RaisePropertyChanged(nameof(IsPositiveActionEnabled));
                RaisePropertyChanged(nameof(IsNegativeActionEnabled));
                RaisePropertyChanged(nameof(IsCancelActionEnabled));
            }
        }
    }
}
