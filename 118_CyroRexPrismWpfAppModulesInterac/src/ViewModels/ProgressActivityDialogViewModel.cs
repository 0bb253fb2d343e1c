/*
 * Backs a single-stage progress dialog. On open it subscribes to the Progress<ProgressUpdate>
 * passed in the options. Each report sets the percentage and, when the message is non-blank, the
 * message. On close the handler is removed and the reference cleared.
 */
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using Prism.Services.Dialogs;
using System;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels;

internal sealed class ProgressActivityDialogViewModel :
    ActivityDialogViewModelBase, IProgressActivityDialogViewModel
{
    private double progressPercentage;

    private Progress<ProgressUpdate> progress;

    public ProgressActivityDialogViewModel()
    {
        progressPercentage = 0.0;
    }

    public double ProgressPercentage
    {
        get => this.progressPercentage;
        private set => SetProperty(ref this.progressPercentage, value);
    }

    public override void OnDialogOpened(IDialogParameters parameters)
    {
        base.OnDialogOpened(parameters);

        var options = parameters.GetOptions<ProgressActivityDialogOptions>();

        this.progress = options.Progress;
        // Reports arrive through the SynchronizationContext captured when the caller created the
        // Progress, not on the reporting thread.
        this.progress.ProgressChanged += OnProgressChanged;
    }

    private void OnProgressChanged(object sender, ProgressUpdate e)
    {
        ProgressPercentage = e.Percentage;

        var message = e.Message;
        // A report such as { Percentage = 50, Message = "" } sets the percentage to 50 but keeps
        // the current message.
        if (!string.IsNullOrWhiteSpace(message))
        {
            Message = message;
        }
    }

    public override void OnDialogClosed()
    {
        base.OnDialogClosed();

        // Unsubscribing releases this view model from the caller's Progress object. The null check
        // allows a close with no prior open.
        if (progress != null)
        {
            progress.ProgressChanged -= OnProgressChanged;
        }

        this.progress = null;
    }
}
