namespace CyroRex.PrismWpfApp.Modules.Interactivity.Services;

using System;
using System.Security;
using System.Threading.Tasks;
using MaterialDesignThemes.Wpf;
using CyroRex.PrismWpfApp.Core.Dialogs;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using CyroRex.PrismWpfApp.Modules.Interactivity.Models;
using CyroRex.PrismWpfApp.Modules.Interactivity.ViewModels;
using Nito.AsyncEx;
using Prism.Services.Dialogs;
using static CyroRex.Common.Helpers.SecureStringHelper;

/// <summary>
/// Serializes every interaction so only one dialog is open at a time. Activity dialogs keep the
/// lock until they close, and the other dialogs keep it until their result is returned.
/// </summary>
internal sealed class InteractionService : IInteractionService
{
    #region Fields

    /// <summary>
    /// One async lock shared by every Raise method, so an activity, confirmation, prompt, selection
    /// or snackbar call waits until any dialog currently holding it has closed.
    /// </summary>
    private readonly AsyncLock locker = new();

    private readonly DialogServiceEx dialogService;

    private readonly ISnackbarMessageQueue snackbarQueue;

    #endregion

    #region Constructors

    public InteractionService (DialogServiceEx dialogService, ISnackbarMessageQueue snackbarQueue)
    {
        this.dialogService = dialogService
            ?? throw new ArgumentNullException(nameof(dialogService));
        this.snackbarQueue = snackbarQueue
            ?? throw new ArgumentNullException(nameof(snackbarQueue));
    }

    #endregion

    #region IInteractionService Methods

    public async Task<IActivityTerminationToken> RaiseActivityAsync (ActivityOptions options)
    {
        if (options is null)
            throw new ArgumentNullException(nameof(options));

        //
        // Activity dialog can be shown only for one call at any single time, but it doesn't mean it must be synchronized
        // on the caller side. This internal lock is necessary for the logic of the service to work properly
        //     
        var locker = await this.locker.LockAsync().ConfigureAwait(true);

        try
        {
            var dialogOptions = new ActivityDialogOptions(options);
            var parameters = new DialogParameters().SetOptions(dialogOptions);
            // The lock is not released when this method returns. It stays held while the activity
            // dialog is open and is released only by the close callback, so the next Raise call
            // waits until the returned token's dialog is closed.
            var token = this.dialogService.BeginShowDialog("ActivityDialogView", parameters, _ => locker.Dispose());

            return new ActivityTerminationToken(token, dialogOptions.Progress);
        }
        catch
        {
            // Released here only when the dialog could not be started. Once BeginShowDialog
            // succeeds, the close callback owns the release, and disposing here as well would free
            // the lock while the dialog is still open.
            locker.Dispose();

            throw;
        }
    }

    public async Task<IProgressActivityTerminationToken> RaiseProgressActivityAsync (ActivityOptions options)
    {
        if (options is null)
            throw new ArgumentNullException(nameof(options));

        //
        // Activity dialog can be shown only for one call at any single time, but it doesn't mean it must be synchronized
        // on the caller side. This internal lock is necessary for the logic of the service to work properly
        //     
        var locker = await this.locker.LockAsync().ConfigureAwait(true);

        try
        {
            var dialogOptions = new ProgressActivityDialogOptions(options);
            var parameters = new DialogParameters().SetOptions(dialogOptions);
            // Same ownership as the plain activity dialog: the close callback releases the lock,
            // so the caller must close the returned token before any other dialog or snackbar can
            // be raised.
            var cancellation = this.dialogService.BeginShowDialog("ProgressActivityDialogView", parameters, _ => locker.Dispose());

            return new ProgressActivityTerminationToken(cancellation, dialogOptions.Progress);
        }
        catch
        {
            locker.Dispose();

            throw;
        }
    }

    public async Task<IMultiStageProgressActivityTerminationToken> RaiseMultiStageProgressActivityAsync (ActivityOptions options)
    {
        if (options is null)
            throw new ArgumentNullException(nameof(options));

        //
        // Activity dialog can be shown only for one call at any single time, but it doesn't mean it must be synchronized
        // on the caller side. This internal lock is necessary for the logic of the service to work properly
        //     
        var locker = await this.locker.LockAsync().ConfigureAwait(true);

        try
        {
            var dialogOptions = new MultiStageProgressActivityDialogOptions(options);
            var parameters = new DialogParameters().SetOptions(dialogOptions);
            // The close callback releases the lock. Until the dialog closes, every other Raise
            // call waits.
            var cancellation = this.dialogService.BeginShowDialog("MultiStageProgressActivityDialogView", parameters, _ => locker.Dispose());

            return new MultiStageProgressActivityTerminationToken(cancellation, dialogOptions.Progress);
        }
        catch
        {
            locker.Dispose();

            throw;
        }
    }

    public async Task<ConfirmationButtons> RaiseConfirmationAsync (ConfirmationOptions options)
    {
        if (options is null)
            throw new ArgumentNullException(nameof(options));

        //
        // This lock is necessary to prevent from the situation when confirmation dialog is raised multiple times simultaneously 
        //     
        var locker = await this.locker.LockAsync().ConfigureAwait(true);

        try
        {
            var parameters = new DialogParameters().SetOptions(options);
            var result = await this.dialogService.ShowDialogAsync("ConfirmationDialogView", parameters).ConfigureAwait(true);

            // The raw dialog result is mapped to the caller-facing confirmation button. How a
            // dialog closed without a button maps is decided by ToConfirmationButton.
            return result.Result.ToConfirmationButton();  
        }
        finally
        {
            locker.Dispose();
        }
    }

    public async Task RaiseNotificationAsync (NotificationOptions options)
    {
        if (options is null)
            throw new ArgumentNullException(nameof(options));

        //
        // This lock is necessary to protect from multiple calls of the notification dialog that is shown only once 
        //     
        var locker = await this.locker.LockAsync().ConfigureAwait(true);

        try
        {
            var parameters = new DialogParameters().SetOptions(options);

            await this.dialogService.ShowDialogAsync("NotificationDialogView", parameters).ConfigureAwait(true);                      
        }
        finally
        {
            locker.Dispose();
        }
    }

    public async Task<ISelectionResult<T>> RaiseSelectionAsync<T> (SelectionDialogOptions<T> options)
    {
        if (options is null)
            throw new ArgumentNullException(nameof(options));

        //
        // This lock prevents simultaneous calls of the selection dialog and can be released after the user make the selection.
        // Being used in a more advanced scenario this service can show multiple dialogs and await the selection result at the same time.      
        //     
        var locker = await this.locker.LockAsync().ConfigureAwait(true);

        try
        {
            var parameters = new DialogParameters().SetOptions(options);
            var dialogResult = await this.dialogService.ShowDialogAsync("SelectionDialogView", parameters).ConfigureAwait(true);

            return SelectionResult.Create<T>(dialogResult);
        }
        finally
        {
            locker.Dispose();
        }
    }

    public async Task<IMultiSelectionResult<T>> RaiseMultiSelectionAsync<T> (MultiSelectionDialogOptions<T> options)
    {
        if (options is null)
            throw new ArgumentNullException(nameof(options));

        //
        // This lock prevents simultaneous calls of the selection dialog and can be released after the user make the selection.
        // Being used in a more advanced scenario this service can show multiple dialogs and await the selection result at the same time.      
        //     
        var locker = await this.locker.LockAsync().ConfigureAwait(true);

        try { 
            var parameters = new DialogParameters().SetOptions(options);
            var dialogResult = await this.dialogService.ShowDialogAsync("MultiSelectionDialogView", parameters).ConfigureAwait(true);

            return MultiSelectionResult.Create<T>(dialogResult);
        }
        finally
        {
            locker.Dispose();   
        }
    }     

    public async Task<SecureString> RaisePasswordPromptAsync (PromptOptions options)
    {
        // Shares the text prompt dialog. The flag only selects password mode for the same
        // PromptDialogView.
        string value = await this.RaisePromptAsync(options, true).ConfigureAwait(true);

        // A null text is passed through as null instead of becoming an empty SecureString, so
        // callers can tell a dismissed prompt from an empty entry.
        return value != null ? ToSecureString(value) : null;
    }

    public Task<string> RaisePromptAsync (PromptOptions options) =>
        this.RaisePromptAsync(options, false);

    private async Task<string> RaisePromptAsync (PromptOptions options, bool isPassword)
    {
        if (options is null)
            throw new ArgumentNullException(nameof(options));

        //
        // This lock prevents simultaneous calls of the prompt dialog and can be released after the user input prompt value
        // Being used in a more advanced scenario this service can show multiple dialogs and await the prompt results at the same time.
        //    
        var locker = await this.locker.LockAsync().ConfigureAwait(true);

        try
        {
            var parameters = new DialogParameters().SetOptions(options).SetIsPassword(isPassword);
            var result = await this.dialogService.ShowDialogAsync("PromptDialogView", parameters).ConfigureAwait(true);

            // Text may be null when the dialog returns no value, and callers of both prompt
            // variants receive that null as is.
            return PromptResult.Create(result).Text;
        }
        finally
        {
            locker.Dispose();
        }
    }

    public async Task<decimal?> RaiseNumericPromptAsync (NumericPromptOptions options)
    {
        if (options is null)
            throw new ArgumentNullException(nameof(options));

        //
        // This lock prevents simultaneous calls of the prompt dialog and can be released after the user input prompt value
        // Being used in a more advanced scenario this service can show multiple dialogs and await the prompt results at the same time.
        //    
        var locker = await this.locker.LockAsync().ConfigureAwait(true);

        try
        {
            var parameters = new DialogParameters().SetOptions(options);
            var result = await this.dialogService.ShowDialogAsync("NumericPromptDialogView", parameters).ConfigureAwait(true);

            // A null value is returned when the numeric dialog yields no number.
            return NumericPromptResult.Create(result).Value;
        }
        finally
        {
            locker.Dispose();
        }
    }

    public async Task RaiseSnackbarAsync (SnackbarOptions options)
    {
        if (options is null)
            throw new ArgumentNullException(nameof(options));

        // Enqueueing also waits on the shared lock, so a snackbar raised while an activity dialog
        // is open is queued only after that dialog closes.
        var locker = await this.locker.LockAsync().ConfigureAwait(true);

        try
        {
            if (options.Action is null)
            {
                // Enqueue returns immediately, so the lock only orders the enqueue against open
                // dialogs and does not wait for the message to be shown.
                this.snackbarQueue.Enqueue(options.Message);
            }
            else
            {
                // The action title is upper-cased with invariant culture, so the button text does
                // not depend on the user's locale. A null Title would throw here while the lock is
                // held, and the finally block still releases it.
                this.snackbarQueue.Enqueue(options.Message, options.Action.Title.ToUpperInvariant(), options.Action.Handler);
            }
        }
        finally
        {
            locker.Dispose();
        }
    }
    #endregion

}
