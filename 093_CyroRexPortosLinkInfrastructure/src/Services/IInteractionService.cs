/*
 * User interaction surface: confirmations, notifications, snackbars, and activities whose returned
 * tokens are used to end them.
 */
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.Infrastructure.Services
{
    public interface IInteractionService
    {
        /// <summary>
        /// The nullable result leaves room for a third outcome besides true and false.
        /// </summary>
        Task<bool?> RaiseConfirmationAsync(ConfirmationContext context);

        Task RaiseNotificationAsync(NotificationContext context);

        Task RaiseSnackbarAsync(SnackbarContext context);

        Task<IActivityTerminationToken> RaiseActivityAsync(ActivityContext context);

        Task<IProgressActivityTerminationToken> RaiseProgressActivityAsync(ActivityContext context);
    }
}
