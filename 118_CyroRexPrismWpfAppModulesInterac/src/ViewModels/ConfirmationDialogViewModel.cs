/*
 * Confirmation dialog view model. On open it copies the title, message and button set from
 * ConfirmationOptions and replaces blank button labels with localized defaults. The three
 * Is...Enabled properties are derived from the Buttons flags, and OnPropertyChanged re-raises them
 * whenever Buttons changes so bindings refresh.
 */
using CyroRex.PrismWpfApp.Core.Dialogs;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using CyroRex.PrismWpfApp.Modules.Interactivity.Resources;
using Prism.Services.Dialogs;
using System.ComponentModel;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels;

internal sealed class ConfirmationDialogViewModel : DialogViewModelBase, IConfirmationDialogViewModel
{
    private string message;
    private string positiveActionName;
    private string negativeActionName;
    private string cancelActionName;
    private ConfirmationButtons buttons;

    public ConfirmationDialogViewModel()
        : base(string.Empty, validator: default)
    {
        // Message starts empty rather than with a default text, unlike the action labels.
        message = string.Empty;
        positiveActionName = UIMessages.DefaultPositiveActionName;
        negativeActionName = UIMessages.DefaultNegativeActionName;
        cancelActionName = UIMessages.DefaultCancelActionName;
    }

    public string Message
    {
        get => message;
        private set => SetProperty(ref message, value);
    }

    public string PositiveActionName
    {
        get => positiveActionName;
        private set => SetProperty(ref positiveActionName, value);
    }

    public string NegativeActionName
    {
        get => negativeActionName;
        private set => SetProperty(ref negativeActionName, value);
    }

    public string CancelActionName
    {
        get => cancelActionName;
        private set => SetProperty(ref cancelActionName, value);
    }

    public ConfirmationButtons Buttons
    {
        get => buttons;
        private set => SetProperty(ref buttons, value);
    }

    /// <summary>
    /// HasFlag returns true only when every bit of OkYes is also set in Buttons.
    /// </summary>
    public bool IsPositiveActionEnabled
    {
        get => Buttons.HasFlag(ConfirmationButtons.OkYes);
    }

    public bool IsNegativeActionEnabled
    {
        // The negative action depends on the NoCancel flag, not on Cancel; Cancel controls the
        // separate cancel action.
        get => Buttons.HasFlag(ConfirmationButtons.NoCancel);
    }

    public bool IsCancelActionEnabled
    {
        get => Buttons.HasFlag(ConfirmationButtons.Cancel);
    }

    protected override void OnPropertyChanged(PropertyChangedEventArgs args)
    {
        base.OnPropertyChanged(args);

        // Buttons is the only input to the three derived flags, so only a change to it re-raises
        // them.
        if (args.PropertyName == nameof(Buttons))
        {
            RaisePropertyChanged(nameof(IsPositiveActionEnabled));
            RaisePropertyChanged(nameof(IsNegativeActionEnabled));
            RaisePropertyChanged(nameof(IsCancelActionEnabled));
        }
    }

    public override void OnDialogOpened(IDialogParameters parameters)
    {
        base.OnDialogOpened(parameters);

        var options = parameters.GetOptions<ConfirmationOptions>();

        // Title and Message are taken as given, with no default fallback.
        Title = options.Title;
        Message = options.Message;
        Buttons = options.Buttons;

        // Null or whitespace-only labels fall back to the default, so " " yields
        // UIMessages.DefaultPositiveActionName.
        PositiveActionName = !string.IsNullOrWhiteSpace(options.PositiveActionName)
            ? options.PositiveActionName
            : UIMessages.DefaultPositiveActionName;

        NegativeActionName = !string.IsNullOrWhiteSpace(options.NegativeActionName)
            ? options.NegativeActionName
            : UIMessages.DefaultNegativeActionName;

        CancelActionName = !string.IsNullOrWhiteSpace(options.CancelActionName)
            ? options.CancelActionName
            : UIMessages.DefaultCancelActionName;
    }
}
