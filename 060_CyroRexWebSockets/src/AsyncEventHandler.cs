using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.WebSockets
{
    /// <summary>
    /// Represents an event handler.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="args">The event data.</param>
    /// <param name="token">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
    /// <returns>The operation.</returns>
    public delegate Task AsyncEventHandler<TEventArgs>(object sender, TEventArgs args, CancellationToken token = default);

    /// <summary>
    /// Represents an event that can be raised without arguments.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="token">A cancellation token that can be used by other objects or threads to receive notice of cancellation.</param>
    public delegate Task AsyncEventHandler(object sender, CancellationToken token = default);

    /// <summary>
    /// Represents the method that will handle an <see cref="AsyncEventHandler"/> event and handles the resulting task.
    /// </summary>
    /// <param name="handler">The handler to invoke.</param>
    /// <param name="sender">The sender.</param>
    /// <param name="payload">The payload.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>An operation.</returns>
    public delegate Task AsyncEventHandlerInvoker<T>(AsyncEventHandler<T> handler, object sender, T payload, CancellationToken cancellationToken = default);

    /// <summary>
    /// Represents the method that will handle an <see cref="AsyncEventHandler"/> event and handles the resulting task.
    /// </summary>
    /// <param name="handler">The handler to invoke.</param>
    /// <param name="sender">The sender.</param>
    /// <param name="payload">The payload.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>An operation.</returns>
    public delegate ValueTask AsyncEventHandlerParallelInvoker<T>(AsyncEventHandler<T> handler, object sender, T payload, CancellationToken cancellationToken = default);
}
