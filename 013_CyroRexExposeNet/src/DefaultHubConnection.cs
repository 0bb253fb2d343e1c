using Microsoft.AspNetCore.SignalR.Client;

namespace CyroRex.Expose.Net;

/// <summary>
/// Hands every member on to a SignalR hub connection.
/// </summary>
internal sealed class DefaultHubConnection : IExposeHubConnection
{
    private readonly HubConnection _hubConnection;

    /// <summary>
    /// The wrapper takes no copy and makes no null check. Every member goes straight to this
    /// connection.
    /// </summary>
    public DefaultHubConnection(HubConnection hubConnection)
    {
        _hubConnection = hubConnection;
    }

    /// <summary>
    /// Subscriptions go directly to the connection's events, so removing a handler needs the same
    /// delegate that was added.
    /// </summary>
    public event Func<Exception?, Task>? Closed
    {
        add => _hubConnection.Closed += value;
        remove => _hubConnection.Closed -= value;
    }

    public event Func<Exception?, Task>? Reconnecting
    {
        add => _hubConnection.Reconnecting += value;
        remove => _hubConnection.Reconnecting -= value;
    }

    public event Func<string?, Task>? Reconnected
    {
        add => _hubConnection.Reconnected += value;
        remove => _hubConnection.Reconnected -= value;
    }

    public string? ConnectionId => _hubConnection.ConnectionId;

    public TimeSpan HandshakeTimeout
    {
        get => _hubConnection.HandshakeTimeout;
        set => _hubConnection.HandshakeTimeout = value;
    }

    public TimeSpan ServerTimeout
    {
        get => _hubConnection.ServerTimeout;
        set => _hubConnection.ServerTimeout = value;
    }

    /// <summary>
    /// The state argument of this SignalR overload is ignored by the lambda, so null is passed.
    /// Disposing the result removes the handler.
    /// </summary>
    public IDisposable On(string methodName, Type[] parameterTypes, Func<object?[], Task> handler) =>
        _hubConnection.On(methodName, parameterTypes, (args, _) => handler(args), null!);

    public Task StartAsync(CancellationToken cancellationToken = default) => _hubConnection.StartAsync(cancellationToken);

    public Task StopAsync(CancellationToken cancellationToken = default) => _hubConnection.StopAsync(cancellationToken);

    public Task InvokeAsync(string methodName, object? arg, CancellationToken cancellationToken = default) =>
        _hubConnection.InvokeAsync(methodName, arg, cancellationToken);

    public Task<TResult> InvokeAsync<TResult>(string methodName, object? arg, CancellationToken cancellationToken = default) =>
        _hubConnection.InvokeAsync<TResult>(methodName, arg, cancellationToken);

    /// <summary>
    /// Disposing the wrapper disposes the wrapped connection.
    /// </summary>
    public ValueTask DisposeAsync() => _hubConnection.DisposeAsync();
}
