#nullable disable

using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Notifications.Server
{
    /// <summary>
    /// Delivers one notification to many connections in a single call. The list may name several
    /// sockets.
    /// </summary>
    public interface INotificationServerServiceTransport
    {
        /// <summary>
        /// Sends a message to a list of connected clients.
        /// </summary>
        /// <param name="connectionIds">The socket client connection ids.</param>
        /// <param name="notification">The notification to raise.</param>
        /// <param name="cancellationToken">The cancellation token to stop sending.</param>
        Task SendAsync(IReadOnlyList<string> connectionIds, Notification notification, CancellationToken cancellationToken);
    }
}
