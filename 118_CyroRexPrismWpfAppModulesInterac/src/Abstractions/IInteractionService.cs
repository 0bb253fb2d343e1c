using System.Security;
using System.Threading.Tasks;

namespace CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;

/// <summary>
/// Shows the app's dialogs and snackbar messages, one at a time.
/// </summary>
public interface IInteractionService
{
    /// <summary>
    /// Shows an activity dialog until the returned token is terminated.
    /// </summary>
    Task<IActivityTerminationToken> RaiseActivityAsync(ActivityOptions options);

    Task<IProgressActivityTerminationToken> RaiseProgressActivityAsync(ActivityOptions options);

    Task<IMultiStageProgressActivityTerminationToken> RaiseMultiStageProgressActivityAsync(ActivityOptions options);

    Task<ConfirmationButtons> RaiseConfirmationAsync(ConfirmationOptions options);

    Task RaiseNotificationAsync(NotificationOptions options);

    Task<ISelectionResult<T>> RaiseSelectionAsync<T>(SelectionDialogOptions<T> options);

    Task<IMultiSelectionResult<T>> RaiseMultiSelectionAsync<T>(MultiSelectionDialogOptions<T> options);

    /// <summary>
    /// Null when the prompt was dismissed.
    /// </summary>
    Task<SecureString> RaisePasswordPromptAsync(PromptOptions options);

    /// <summary>
    /// Null when the prompt was dismissed.
    /// </summary>
    Task<string> RaisePromptAsync(PromptOptions options);

    Task<decimal?> RaiseNumericPromptAsync(NumericPromptOptions options);

    Task RaiseSnackbarAsync(SnackbarOptions options);
}

public static class IInteractionServiceExtensions
{
    public static Task RaiseSnackbarAsync(this IInteractionService self, string message)
        => self.RaiseSnackbarAsync(new SnackbarOptions(message));
}
