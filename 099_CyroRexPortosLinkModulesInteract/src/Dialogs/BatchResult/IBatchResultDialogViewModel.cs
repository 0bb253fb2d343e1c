/*
 * Declares what a Prism dialog view model exposes to show a batch result under a confirmation
 * action label.
 */
using CyroRex.Portos.Link.Business.Models;

using Prism.Services.Dialogs;

namespace CyroRex.Portos.Link.Modules.Interactivity.Dialogs.BatchResult;

internal interface IBatchResultDialogViewModel : IDialogAware
{
    IBatchResult BatchResult { get; }
    string ConfirmationActionName { get; }
}
