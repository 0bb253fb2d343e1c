namespace CyroRex.WebSockets;

/// <summary>
/// Extension methods for <see cref="AsyncEventHandler{T}"/> classes.
/// </summary>
public static class AsyncEventHandlerExtensions
{
    /// <summary>
    /// Asynchronously invokes the specified <see cref="AsyncEventHandler{T}"/> instance, if any.
    /// </summary>
    /// <typeparam name="TEventArgs"> Event args type. </typeparam>
    /// <param name="handler"> The handler to invoke. </param>
    /// <param name="sender"> Event source. </param>
    /// <param name="args"> Event args. </param>
    /// <returns> An awaitable <see cref="Task"/>. </returns>
    public static Task InvokeAsync<TEventArgs>(
        this AsyncEventHandler<TEventArgs> handler,
        object sender,
        TEventArgs args)
    {
        return handler.InvokeAsync(sender, args, CancellationToken.None);
    }

    /// <summary>
    /// Asynchronously invokes the specified <see cref="AsyncEventHandler{T}"/> instance, if any.
    /// </summary>
    /// <typeparam name="TEventArgs"> Event args type. </typeparam>
    /// <param name="handler"> The handler to invoke. </param>
    /// <param name="sender"> Event source. </param>
    /// <param name="args"> Event args. </param>
    /// <param name="cancellationToken"> The token to monitor for cancellation requests. </param>
    /// <returns> An awaitable <see cref="Task"/>. </returns>
    public static Task InvokeAsync<TEventArgs>(
        this AsyncEventHandler<TEventArgs> handler,
        object sender,
        TEventArgs args,
        CancellationToken cancellationToken)
    {
        // Every target of a multicast handler is invoked in order with the caller's token, and
        // the returned task completes when all of their tasks complete.
        return handler.InvokeAsync(sender, args, cancellationToken, (h, s, p, ct) => Task.WhenAll(
            Array.ConvertAll<Delegate, Task>(h.GetInvocationList(), d => ((AsyncEventHandler<TEventArgs>)d)(s, p, ct))));
    }

    /// <summary>
    /// Asynchronously invokes the specified <see cref="AsyncEventHandler{T}"/> instance, if any.
    /// </summary>
    /// <typeparam name="TEventArgs"> Event args type. </typeparam>
    /// <param name="handler"> The handler to invoke. </param>
    /// <param name="sender"> Event source. </param>
    /// <param name="args"> Event args. </param>
    /// <param name="eventHandlerInvoker"> Invoker delegate. </param>
    /// <returns> An awaitable <see cref="Task"/>. </returns>
    public static Task InvokeAsync<TEventArgs>(
        this AsyncEventHandler<TEventArgs> handler,
        object sender,
        TEventArgs args,
        AsyncEventHandlerInvoker<TEventArgs> eventHandlerInvoker)
    {
        return handler.InvokeAsync(sender, args, CancellationToken.None, eventHandlerInvoker);
    }

    /// <summary>
    /// Asynchronously invokes the specified <see cref="AsyncEventHandler{T}"/> instance, if any.
    /// </summary>
    /// <typeparam name="TEventArgs">Event args type.</typeparam>
    /// <param name="handler">The handler to invoke.</param>
    /// <param name="sender">Event source.</param>
    /// <param name="args">Event args.</param>
    /// <param name="cancellationToken">The token to monitor for cancellation requests.</param>
    /// <param name="eventHandlerInvoker">Invoker delegate.</param>
    /// <returns>An awaitable <see cref="Task"/>.</returns>
    public static Task InvokeAsync<TEventArgs>(
        this AsyncEventHandler<TEventArgs> handler,
        object sender,
        TEventArgs args,
        CancellationToken cancellationToken,
        AsyncEventHandlerInvoker<TEventArgs> eventHandlerInvoker)
    {
        // Extension methods can be called on a null delegate, so an event with no subscribers
        // yields a completed task and callers need no null check.
        if (handler is null)
        {
            return Task.CompletedTask;
        }
        return eventHandlerInvoker(handler, sender, args, cancellationToken);
    }
}
