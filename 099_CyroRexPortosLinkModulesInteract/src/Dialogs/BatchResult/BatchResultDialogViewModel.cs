/*
 * View model for a dialog that shows the outcome of a batch operation. When the dialog opens, it
 * reads its options from the dialog parameters and copies the result and the title into bindable
 * properties. It then picks a confirmation button label and uses a default text when the options
 * give none.
 */
using System.Diagnostics.CodeAnalysis;
using CyroRex.Portos.Link.Business.Models;
using CyroRex.PrismWpfApp.Core.Dialogs;
using CyroRex.Portos.Link.Modules.Interactivity.Resources;
using static Prism.Services.Dialogs.IDialogParametersExtensions;
using Prism.Services.Dialogs;

namespace CyroRex.Portos.Link.Modules.Interactivity.Dialogs.BatchResult;

internal sealed class BatchResultDialogViewModel : DialogViewModelBase, IBatchResultDialogViewModel
{
    [AllowNull] private IBatchResult batchResult;
    [NotNull] private string confirmationActionName;

    public BatchResultDialogViewModel()
    {
        // Set here so the label is never null before OnDialogOpened runs.
        confirmationActionName = UIMessages.DefaultConfirmationActionName;
    }
    
    [NotNull]
    public string ConfirmationActionName
    {
        get => confirmationActionName;
        private set => SetProperty(ref confirmationActionName, value);
    }

    [AllowNull]
    public IBatchResult BatchResult
    {
        get => batchResult;
        private set => SetProperty(ref batchResult, value);
    }

    public override void OnDialogOpened(IDialogParameters parameters)
    {
        base.OnDialogOpened(parameters);

        // Throws InvalidOperationException when the options key is absent, so the dialog cannot
        // open without options.
        var options = parameters.GetBatchResultDialogOptions();

        BatchResult = options.BatchResult;
        Title = options.Title;

        // A null, empty or whitespace-only name, such as "  ", falls back to the default label.
        ConfirmationActionName = !string.IsNullOrWhiteSpace(options.ConfirmationActionName)
            ? options.ConfirmationActionName
            : UIMessages.DefaultConfirmationActionName;
    }
}
