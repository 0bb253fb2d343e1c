using System.Net.WebSockets;
using CommunityToolkit.Diagnostics;

namespace CyroRex.WebSockets;

/// <summary>
/// Extension methods for the <see cref="IWebSocketClient"/>.
/// </summary>
public static class WebSocketClientExtensions
{
    /// <summary>
    /// Close the WebSocket connection as an asynchronous operation using the close status <see cref="WebSocketCloseStatus.NormalClosure"/>.
    /// </summary>
    /// <param name="self"> Socket client. </param>
    /// <param name="cancellationToken">
    /// The token to monitor for cancellation requests. The default value is <see cref="CancellationToken.None"/>.
    /// </param>
    /// <returns> An awaitable <see cref="Task"/>. </returns>
    public static Task CloseAsync(this IWebSocketClient self, CancellationToken cancellationToken = default)
    {
        // Closes with NormalClosure and no status description.
        return self.CloseAsync(WebSocketCloseStatus.NormalClosure, null, cancellationToken);
    }
    /// <summary>
    /// Close the WebSocket connection as an asynchronous operation.
    /// </summary>
    /// <param name="self"> Socket client. </param>
    /// <param name="closeStatus">
    /// Indicates the reason why the remote endpoint is initiating the close handshake. The default value is
    /// <see cref="WebSocketCloseStatus.NormalClosure"/>.
    /// </param>
    /// <param name="cancellationToken">
    /// The token to monitor for cancellation requests. The default value is <see cref="CancellationToken.None"/>.
    /// </param>
    public static Task CloseAsync(this IWebSocketClient self, WebSocketCloseStatus closeStatus, CancellationToken cancellationToken = default)
    {
        return self.CloseAsync(closeStatus, null, cancellationToken);
    }
    /// <summary>
    /// Handler is called when a new text is received on the WebSocket channel.
    /// </summary>
    /// <param name="client">Socket client.</param>
    /// <param name="handler">The handler to invoke.</param>
    /// <param name="singleUse">The value indicating whether the handler is called only once.</param>
    /// <returns>Subscription remover to remove the subscription.</returns>
    public static IDisposable OnTextReceived(this IWebSocketClient client, Action<string, CancellationToken> handler, bool singleUse = false)
    {
        Guard.IsNotNull(handler);
        // Only text messages pass the condition, so GetText is called only on text messages.
        return client.OnReceived((message, _) => message.IsText,
                                 (m, ct) => handler(m.GetText(), ct),
                                 singleUse);
    }

    /// <summary>
    /// Handler is called when a new message is received on the WebSocket channel.
    /// </summary>
    /// <param name="client">Socket client.</param>
    /// <param name="handler">The handler to invoke.</param>
    /// <param name="singleUse">The value indicating whether the handler is called only once.</param>
    /// <returns>Subscription remover to remove the subscription.</returns>
    public static IDisposable OnReceived(this IWebSocketClient client, Action<WebSocketMessage, CancellationToken> handler, bool singleUse = false)
    {
        Guard.IsNotNull(handler);
        // The condition is always true, so every message reaches the handler.
        return client.OnReceived((_, _) => true, handler, singleUse);
    }

    /// <summary>
    /// Handler is called when a new message is received on the WebSocket channel that meets the condition.
    /// </summary>
    /// <param name="client">Socket client.</param>
    /// <param name="condition">Message receive condition.</param>
    /// <param name="handler">The handler to invoke.</param>
    /// <param name="singleUse">The value indicating whether the handler is called only once.</param>
    /// <returns>Subscription remover to remove the subscription.</returns>
    public static IDisposable OnReceived(
        this IWebSocketClient client,
        Func<WebSocketMessage, CancellationToken, bool> condition,
        Action<WebSocketMessage, CancellationToken> handler,
        bool singleUse = false)
    {
        Guard.IsNotNull(condition);
        Guard.IsNotNull(handler);

        // The subscription is created before the local handler so that the handler can dispose its
        // own subscription.
        Subscription result = new();
        Task Invoke(object o, WebSocketMessage message, CancellationToken cancellationToken)
        {
            // The condition receives the same token that is later passed to the handler.
            if (condition(message, cancellationToken))
            {
                handler(message, cancellationToken);
                // A single-use subscription is removed only after a matching message and only
                // after the handler returns. Messages that do not match keep it alive, and a
                // throwing handler leaves it subscribed.
                if (singleUse)
                {
                    result.Dispose();
                }
            }
            return Task.CompletedTask;
        }
        // The unsubscriber is assigned before subscribing, so the subscription can remove itself
        // on the first invocation it receives.
        result.Unsubscriber = () => client.Received -= Invoke;
        client.Received += Invoke;

        return result;
    }

    /// <summary>
    /// Handler is called when a new asynchronous message is received on the WebSocket channel that meets the condition.
    /// </summary>
    /// <param name="client">Socket client.</param>
    /// <param name="condition">Message receive condition.</param>
    /// <param name="handler">The handler to invoke.</param>
    /// <param name="singleUse">The value indicating whether the handler is called only once.</param>
    /// <returns>Subscription remover to remove the subscription.</returns>
    internal static IDisposable OnReceived(
        this IWebSocketClient client,
        Func<WebSocketMessage, CancellationToken, bool> condition,
        AsyncEventHandler<WebSocketMessage> handler,
        bool singleUse = false)
    {
        Guard.IsNotNull(condition);
        Guard.IsNotNull(handler);

        Subscription result = new();

        async Task Invoke(object o, WebSocketMessage message, CancellationToken cancellationToken)
        {
            if (condition(message, cancellationToken))
            {
                // The subscription is removed only after the handler completes. If Received is
                // raised again before then, a matching message can run the handler a second time
                // even when singleUse is set.
                await handler(o, message, cancellationToken).ConfigureAwait(false);
                if (singleUse)
                {
                    result.Dispose();
                }
            }
        }
        // Set before subscribing, for the same reason as in the synchronous overload above.
        result.Unsubscriber = () => client.Received -= Invoke;
        client.Received += Invoke;

        return result;
    }

    /// <summary>
    /// Handler is called when a web-socket state changes.
    /// </summary>
    /// <param name="client">Socket client.</param>
    /// <param name="handler">The handler to invoke.</param>
    /// <param name="singleUse">The value indicating whether the handler is called only once.</param>
    /// <returns>Subscription remover to remove the subscription.</returns>
    public static IDisposable OnStateChanged(this IWebSocketClient client, Action<WebSocketStateChange, CancellationToken> handler, bool singleUse = false)
    {
        // Only the client is checked here; the handler is checked by the overload this method
        // calls.
        Guard.IsNotNull(client);
        return client.OnStateChanged((_, _) => true, handler, singleUse);
    }
    /// <summary>
    /// Handler is called when a state changes that meets the condition.
    /// </summary>
    /// <param name="client">Socket client.</param>
    /// <param name="condition">State change condition.</param>
    /// <param name="handler">The handler to invoke.</param>
    /// <param name="singleUse">The value indicating whether the handler is called only once.</param>
    /// <returns>Subscription remover to remove the subscription.</returns>
    public static IDisposable OnStateChanged(this IWebSocketClient client, Func<WebSocketStateChange, CancellationToken, bool> condition, Action<WebSocketStateChange, CancellationToken> handler, bool singleUse = false)
    {
        Guard.IsNotNull(condition);
        Guard.IsNotNull(handler);

        Subscription result = new();
        // A single-use subscription is removed only after a change that matches the condition and
        // only after the handler returns.
        Task Invoke(object o, WebSocketStateChange s, CancellationToken ct)
        {
            if (condition(s, ct))
            {
                handler(s, ct);
                if (singleUse)
                {
                    result.Dispose();
                }
            }
            return Task.CompletedTask;
        }
        result.Unsubscriber = () => client.StateChanged -= Invoke;
        client.StateChanged += Invoke;

        return result;
    }
    /// <summary>
    /// Handler is called when the web-socket connects.
    /// </summary>
    /// <param name="client">Socket client.</param>
    /// <param name="handler">The handler to invoke.</param>
    /// <param name="singleUse">If the value is true, the handler is called only once.</param>
    /// <returns>Subscription remover to stop listening for stream.</returns>
    public static IDisposable OnConnected(this IWebSocketClient client, Action<CancellationToken> handler, bool singleUse = false)
    {
        Guard.IsNotNull(handler);
        // Only changes whose new state is Connected pass the condition.
        return client.OnStateChanged((change, _) => change.NewState == WebSocketState.Connected, (_, ct) => handler(ct), singleUse);
    }

    /// <summary>
    /// Handler is called before web-socket attempts to reconnect.
    /// </summary>
    /// <param name="client">Socket client.</param>
    /// <param name="handler">The handler to invoke.</param>
    /// <param name="singleUse">The value indicating whether the handler is called only once.</param>
    /// <returns>Subscription remover to remove the subscription.</returns>
    public static IDisposable OnReconnecting(this IWebSocketClient client, Action<ReconnectionInfo, CancellationToken> handler, bool singleUse = false)
    {
        Guard.IsNotNull(handler);

        Subscription result = new();
        Task Invoke(object o, ReconnectionInfo i, CancellationToken ct)
        {
            // There is no condition here, so every attempt runs the handler, both manual and retry
            // attempts.
            handler(i, ct);
            if (singleUse)
            {
                result.Dispose();
            }
            return Task.CompletedTask;
        }
        result.Unsubscriber = () => client.Reconnecting -= Invoke;
        client.Reconnecting += Invoke;

        return result;
    }
    /// <summary>
    /// Handler is called once the web-socket becomes disconnected.
    /// </summary>
    /// <remarks>
    /// <para>
    /// Client should not attempt to send any more messages after this web-socket is disconnected.
    /// </para>
    /// </remarks>
    /// <param name="client">Socket client.</param>
    /// <param name="handler">The handler to invoke.</param>
    /// <param name="singleUse">The value indicating whether the handler is called only once.</param>
    /// <returns>Subscription remover to remove the subscription.</returns>
    public static IDisposable OnDisconnected(this IWebSocketClient client, Action<DisconnectionInfo, CancellationToken> handler, bool singleUse = false)
    {
        Guard.IsNotNull(handler);

        Subscription result = new();
        Task Invoke(object o, DisconnectionInfo i, CancellationToken ct)
        {
            // The handler runs for every disconnection type; inspect the info to tell a closure by
            // the user from an error.
            handler(i, ct);
            if (singleUse)
            {
                result.Dispose();
            }
            return Task.CompletedTask;
        }
        result.Unsubscriber = () => client.Disconnected -= Invoke;
        client.Disconnected += Invoke;

        return result;
    }
}
