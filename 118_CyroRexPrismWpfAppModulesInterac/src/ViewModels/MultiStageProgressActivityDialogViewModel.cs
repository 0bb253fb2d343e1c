/*
 * Drives a two-level progress dialog. On open it takes the Progress<MultiStageProgressUpdate> from
 * the passed options and subscribes to its reports. Each report sets the overall percentage,
 * either the current stage percentage or an indeterminate state, and replaces the message when a
 * non-blank one is given. Closing unsubscribes and drops the reference, so reports only reach an
 * instance between open and close.
 */
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using Prism.Services.Dialogs;
using System;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels;

internal sealed class MultiStageProgressActivityDialogViewModel :
    ActivityDialogViewModelBase, IMultiStageProgressActivityDialogViewModel
{
    private double overallProgressPercentage;
    private double currentStageProgressPercentage;
    private bool isCurrentStageIndeterminate;

    private Progress<MultiStageProgressUpdate> progress;

    public MultiStageProgressActivityDialogViewModel()
    {
        overallProgressPercentage = 0.0;
    }

    public double OverallProgressPercentage
    {
        get => this.overallProgressPercentage;
        private set => SetProperty(ref this.overallProgressPercentage, value);
    }

    public double CurrentStageProgressPercentage
    {
        get => this.currentStageProgressPercentage;
        private set => SetProperty(ref this.currentStageProgressPercentage, value);
    }

    public bool IsCurrentStageIndeterminate
    {
        get => this.isCurrentStageIndeterminate;
        private set => SetProperty(ref this.isCurrentStageIndeterminate, value);
    }

    public override void OnDialogOpened(IDialogParameters parameters)
    {
        base.OnDialogOpened(parameters);

        var options = parameters.GetOptions<MultiStageProgressActivityDialogOptions>();

        this.progress = options.Progress;
        // Progress<T> raises ProgressChanged through the SynchronizationContext captured when the
        // caller created it, so a Progress built on the UI thread delivers these property changes
        // there.
        this.progress.ProgressChanged += OnProgressChanged;
    }

    private void OnProgressChanged(object sender, MultiStageProgressUpdate e)
    {
        OverallProgressPercentage = e.Percentage;

        var currentStagePercentage = e.CurrentStagePercentage;
        // A null stage percentage marks the stage as indeterminate, and the stage value falls back
        // to 0. For example, { Percentage = 40, CurrentStagePercentage = null } gives overall 40,
        // indeterminate true and stage 0.
        IsCurrentStageIndeterminate = currentStagePercentage == null;
        CurrentStageProgressPercentage = currentStagePercentage.GetValueOrDefault();

        var message = e.Message;
        // A null or whitespace message keeps the previous text, so a report can update the numbers
        // alone.
        if (!string.IsNullOrWhiteSpace(message))
        {
            Message = message;
        }
    }

    public override void OnDialogClosed()
    {
        base.OnDialogClosed();

        // Removing the handler keeps the caller's Progress object from holding this view model and
        // updating it after close. The null check covers a close that had no prior open.
        if (progress != null)
        {
            progress.ProgressChanged -= OnProgressChanged;
        }

        this.progress = null;
    }
}
