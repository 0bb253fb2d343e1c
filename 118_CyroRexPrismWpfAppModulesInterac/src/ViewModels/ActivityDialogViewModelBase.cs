/*
 * Common state for activity dialogs. On open it reads ActivityOptions from the dialog parameters,
 * uses localized defaults when the cancel label or message is blank, and keeps the caller's
 * CancellationTokenSource. IsCancellable is derived from that source, and its change notification
 * is raised whenever the source property changes. When the dialog closes with Cancel, the source
 * is cancelled so the running work can see the request.
 */
using CyroRex.PrismWpfApp.Core.Dialogs;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using CyroRex.PrismWpfApp.Modules.Interactivity.Resources;
using Prism.Services.Dialogs;
using System.ComponentModel;
using System.Threading;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels;

internal abstract class ActivityDialogViewModelBase : DialogViewModelBase, IActivityDialogViewModel
{
    private string cancelActionName;
    private string message;
    private CancellationTokenSource? cancellationTokenSource;

    public ActivityDialogViewModelBase()
        : base(string.Empty, validator: default)
    {
        cancelActionName = UIMessages.DefaultCancelActionName;
        message = UIMessages.DefaultActivityMessage;
    }

    public string CancelActionName
    {
        get => cancelActionName;
        private set => SetProperty(ref cancelActionName, value);
    }

    public string Message
    {
        get => message;
        protected set => SetProperty(ref message, value);
    }

    public CancellationTokenSource? CancellationTokenSource
    {
        get => cancellationTokenSource;
        private set => SetProperty(ref cancellationTokenSource, value);
    }

    /// <summary>
    /// This value is derived and has no backing field, so OnPropertyChanged below raises its
    /// notification.
    /// </summary>
    public bool IsCancellable => CancellationTokenSource is not null;

    protected override void OnPropertyChanged(PropertyChangedEventArgs args)
    {
        base.OnPropertyChanged(args);

        if (args.PropertyName == nameof(CancellationTokenSource))
        {
            RaisePropertyChanged(nameof(IsCancellable));
        }
    }

    public override void OnDialogOpened(IDialogParameters parameters)
    {
        base.OnDialogOpened(parameters);

        var options = parameters.GetOptions<ActivityDialogOptionsBase>().Activity;

        // Whitespace-only names count as blank, so a label of "  " becomes the default cancel
        // label.
        CancelActionName = !string.IsNullOrWhiteSpace(options.CancelActionName)
            ? options.CancelActionName
            : UIMessages.DefaultCancelActionName;

        Message = !string.IsNullOrWhiteSpace(options.Message)
            ? options.Message
            : UIMessages.DefaultActivityMessage;

        CancellationTokenSource = options.CancellationTokenSource;
    }

    protected override void OnDialogClosing(ButtonResult buttonResult, IDialogParameters dialogParameters)
    {
        base.OnDialogClosing(buttonResult, dialogParameters);

        // Only the Cancel result triggers cancellation; OK or None close without touching the
        // source.
        if (buttonResult == ButtonResult.Cancel)
        {
            CancellationTokenSource?.Cancel();
        }
    }
}
