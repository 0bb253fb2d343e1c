using System;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.WebSockets
{
    /// <summary>
    /// WebSocket client API.
    /// </summary>
    public interface IWebSocketClient : IDisposable
    {
        /// <summary>
        /// Disposing event.
        /// </summary>
        event EventHandler? Disposing;

        /// <summary>
        /// Disposed event.
        /// </summary>
        event EventHandler? Disposed;

        /// <summary>
        /// Receive event.
        /// </summary>
        event AsyncEventHandler<WebSocketMessage?>? Received;

        /// <summary>
        /// Connection state changed event.
        /// </summary>
        event AsyncEventHandler<WebSocketStateChange?>? StateChanged;

        /// <summary>
        /// Reconnecting event.
        /// </summary>
        event AsyncEventHandler<ReconnectionInfo?>? Reconnecting;

        /// <summary>
        /// Disconnection event.
        /// </summary>
        event AsyncEventHandler<DisconnectionInfo?>? Disconnected;

        /// <summary>
        /// WebSocket client state.
        /// </summary>
        WebSocketState State { get; }

        /// <summary>
        /// Whether the client should reconnect on network connection failures.
        /// </summary>
        bool Reconnect { get; set; }

        /// <summary>
        /// Controls the <see cref="Reconnect"/> policy.
        /// </summary>
        IRetryPolicy ReconnectPolicy { get; set; }

        /// <summary>
        /// Gets the current reconnect attempt number.
        /// </summary>
        int? ReconnectAttempt { get; }

        /// <summary>
        /// The default request timeout.
        /// </summary>
        TimeSpan ResponseTimeout { get; set; }

        /// <summary>
        /// Initializes <see cref="IWebSocketClient"/>.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// If client is not in the initial state.
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// If client is in a disposing state (<see cref="IWebSocketClient.Disposing"/>).
        /// </exception>
        void Start();

        /// <summary>
        /// Connects to a WebSocket server.
        /// </summary>
        /// <param name="cancellationToken">The token to observe for cancellation requests.</param>
        /// <exception cref="System.InvalidOperationException">
        /// If client is in a disposing state (<see cref="IWebSocketClient.Disposing"/>).
        /// </exception>
        Task ConnectAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Indicates a force reconnection request.
        /// </summary>
        /// <remarks>
        /// This method is synchronous because it is thread-safe enqueues a message and returns.<br/>
        /// Sending it later, via the sender thread.
        /// </remarks>
        /// <exception cref="System.InvalidOperationException">
        /// If client is in a disposing state (<see cref="IWebSocketClient.Disposing"/>).
        /// </exception>
        void ForceReconnect();

        /// <summary>
        /// Indicates a force reconnection request.
        /// </summary>
        /// <exception cref="System.InvalidOperationException">
        /// If client is in a disposing state (<see cref="IWebSocketClient.Disposing"/>).
        /// </exception>
        Task ForceReconnectAsync(CancellationToken cancellationToken = default);

        /// <summary>
        /// Stops the client.
        /// </summary>
        void Stop();

        /// <summary>
        /// Indicates close request to a WebSocket server.
        /// </summary>
        /// <param name="closeStatus">WebSocket close status.</param>
        /// <param name="statusDescription">WebSocket close description.</param>
        /// <param name="cancellationToken">The token to observe for cancellation requests.</param>
        /// <exception cref="System.InvalidOperationException">
        /// If client is in a disposing state (<see cref="IWebSocketClient.Disposing"/>).
        /// </exception>
        Task CloseAsync(WebSocketCloseStatus closeStatus, string? statusDescription = default, CancellationToken cancellationToken = default);

        /// <summary>
        /// Enqueues the <paramref name="message"/> to be sent by a client.<br/>
        /// <see cref="IWebSocketMessageEnqueueRequest"/> must be disposed in cancellation case to avoid a memory leak,<br/>
        /// when <see cref="IWebSocketMessageEnqueueRequest.AsTask"/> is not cancelled or completed.
        /// </summary>
        /// <param name="message">The message to enqueue.</param>
        /// <returns>The enqueued message request to be completed.</returns>
        /// <exception cref="System.ArgumentNullException">If <paramref name="message"/> is <see langword="null"/></exception>
        /// <exception cref="System.InvalidOperationException">
        /// If client is in a disposing state (<see cref="IWebSocketClient.Disposing"/>).
        /// </exception>
        /// <exception cref="ObjectDisposedException">
        /// If client is disposed (<see cref="IWebSocketClient.Disposed"/>).
        /// </exception>
        /// <remarks>
        /// If <see cref="IWebSocketClient.Disposed"/> is received while awaiting, the running task is automatically cancelled.
        /// </remarks>
        IWebSocketMessageEnqueueRequest Enqueue(WebSocketMessage message);

        /// <summary>
        /// Enqueues the <paramref name="message"/> to send by a client and begins receiving operation.<br/>
        /// The returned <see cref="IWebSocketMessageAwaiter"/> must be disposed in any situation to avoid memory leaking.
        /// </summary>
        /// <param name="message">The message to enqueue.</param>
        /// <param name="receiveOptions">Receive options.</param>
        /// <returns>Received message awaiter to be completed.</returns>
        /// <exception cref="System.ArgumentNullException">If <paramref name="message"/> is <see langword="null"/></exception>
        /// <exception cref="System.ObjectDisposedException">
        /// If client is disposed (<see cref="IWebSocketClient.Disposed"/>).
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// If client is in a disposing state (<see cref="IWebSocketClient.Disposing"/>).
        /// </exception>
        /// <remarks>
        /// If <see cref="IWebSocketClient.Disposed"/> is received while awaiting, the running task is automatically cancelled.
        /// </remarks>
        IWebSocketMessageAwaiter EnqueueAndReceive(WebSocketMessage message, ReceiveOptions? receiveOptions = default);

        /// <summary>
        /// Sends a WebSocket message.
        /// </summary>
        /// <param name="message">WebSocket message.</param>
        /// <param name="cancellationToken">The token to observe for cancellation requests.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">If <paramref name="message"/> is <see langword="null"/></exception>
        /// <exception cref="System.ObjectDisposedException">
        /// If client is disposed (<see cref="IWebSocketClient.Disposed"/>).
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// If client is in a disposing state (<see cref="IWebSocketClient.Disposing"/>).
        /// </exception>
        /// <remarks>
        /// If <see cref="IWebSocketClient.Disposed"/> is received while awaiting, the running task is automatically cancelled.
        /// </remarks>
        Task SendAsync(WebSocketMessage message, CancellationToken cancellationToken = default);

        /// <summary>
        /// Sends a WebSocket message and begins receiving operation.<br/>
        /// The returned <see cref="IWebSocketMessageAwaiter"/> must be disposed in any situation to avoid memory leaking.
        /// </summary>
        /// <param name="message">WebSocket message.</param>
        /// <param name="receiveOptions">Receive options.</param>
        /// <param name="cancellationToken">The token to observe for cancellation requests.</param>
        /// <returns>The received message</returns>
        /// <exception cref="System.ArgumentNullException">If <paramref name="message"/> is <see langword="null"/></exception>
        /// <exception cref="System.ObjectDisposedException">
        /// If client is disposed (<see cref="IWebSocketClient.Disposed"/>).
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// If client is in a disposing state (<see cref="IWebSocketClient.Disposing"/>).
        /// </exception>
        /// <remarks>
        /// If <see cref="IWebSocketClient.Disposed"/> is received while awaiting, the running task is automatically cancelled.
        /// </remarks>
        Task<WebSocketMessage?> SendAndReceiveAsync(WebSocketMessage message, ReceiveOptions? receiveOptions = default, CancellationToken cancellationToken = default);

        /// <summary>
        /// Sends a WebSocket message instantly, using the calling thread.<br/>
        /// The order of execution may be mixed, due to multithreads.
        /// </summary>
        /// <param name="message">The message to send.</param>
        /// <param name="cancellationToken">The token to observe for cancellation requests.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">If <paramref name="message"/> is <see langword="null"/></exception>
        /// <exception cref="System.ObjectDisposedException">
        /// If client is disposed (<see cref="IWebSocketClient.Disposed"/>).
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// If client is in a disposing state (<see cref="IWebSocketClient.Disposing"/>).
        /// </exception>
        /// <exception cref="WebSocketException">
        /// If there was some <see cref="WebSocketError"/>.
        /// </exception>
        Task SendInstantlyAsync(WebSocketMessage message, CancellationToken cancellationToken = default);

        /// <summary>
        /// Sends a WebSocket message instantly, using the calling thread, and begins receiving operation.<br/>
        /// The order of execution may be mixed, due to multithreads.<br/>
        /// <br/>
        /// The returned <see cref="IWebSocketMessageAwaiter"/> must be disposed in any situation to avoid memory leaking.
        /// </summary>
        /// <param name="message">The message to send.</param>
        /// <param name="receiveOptions">Receive options.</param>
        /// <param name="cancellationToken">The token to observe for cancellation requests.</param>
        /// <returns></returns>
        /// <exception cref="System.ArgumentNullException">If <paramref name="message"/> is <see langword="null"/></exception>
        /// <exception cref="System.ObjectDisposedException">
        /// If client is disposed (<see cref="IWebSocketClient.Disposed"/>).
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// If client is in a disposing state (<see cref="IWebSocketClient.Disposing"/>).
        /// </exception>
        /// <exception cref="WebSocketException">
        /// If there was some <see cref="WebSocketError"/>.
        /// </exception>
        Task<WebSocketMessage?> SendInstantlyAndReceiveAsync(WebSocketMessage message, ReceiveOptions? receiveOptions = default, CancellationToken cancellationToken = default);

        /// <summary>
        /// Initializes a WebSocket message receive operation.<br/>
        /// The returned <see cref="IWebSocketMessageAwaiter"/> must be disposed in any situation to avoid memory leaking.<br/>
        /// <br/>
        /// If <see cref="Received"/> event is triggered while receiving and options do not contain an exclusive filter,<br/>
        /// and is maintained while the <see cref="IWebSocketMessageAwaiter"/> is not disposed.
        /// </summary>
        /// <returns>The awaiter used to receive the next message.</returns>
        /// <exception cref="System.ObjectDisposedException">
        /// If client is disposed (<see cref="IWebSocketClient.Disposed"/>).
        /// </exception>
        /// <exception cref="System.InvalidOperationException">
        /// If client is in a disposing state (<see cref="IWebSocketClient.Disposing"/>).
        /// </exception>
        IWebSocketMessageAwaiter Receive(ReceiveOptions? options = default);
    }
}
