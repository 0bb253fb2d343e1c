/*
 * Activity dialog view model that shows text progress. On open it subscribes to the
 * Progress<string> from ActivityDialogOptions and copies each reported string into Message. On
 * closing it unsubscribes and drops the reference.
 */
using Prism.Services.Dialogs;
using System;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels;

internal sealed class ActivityDialogViewModel : ActivityDialogViewModelBase, IActivityDialogViewModel
{
    private Progress<string>? progress;

    public override void OnDialogOpened(IDialogParameters parameters)
    {
        base.OnDialogOpened(parameters);

        var options = parameters.GetOptions<ActivityDialogOptions>();
        progress = options.Progress;
        progress.ProgressChanged += OnProgressChanged;
    }

    private void OnProgressChanged(object? sender, string message)
    {
        Message = message;
    }

    protected override void OnDialogClosing(ButtonResult buttonResult, IDialogParameters dialogParameters)
    {
        base.OnDialogClosing(buttonResult, dialogParameters);

        // The guard covers a close that happens without a prior open, when progress was never set.
        if (progress is not null)
        {
            progress.ProgressChanged -= OnProgressChanged;
        }
        progress = null;
    }
}
