namespace CyroRex.Expose.Net;

/// <summary>
/// The hub connection members the socket client uses.
/// </summary>
internal interface IExposeHubConnection : IAsyncDisposable
{
    event Func<Exception?, Task>? Closed;

    event Func<Exception?, Task>? Reconnecting;

    event Func<string?, Task>? Reconnected;

    string? ConnectionId { get; }

    TimeSpan HandshakeTimeout { get; set; }

    TimeSpan ServerTimeout { get; set; }

    /// <summary>
    /// Disposing the returned object removes the handler.
    /// </summary>
    IDisposable On(string methodName, Type[] parameterTypes, Func<object?[], Task> handler);

    Task StartAsync(CancellationToken cancellationToken = default);

    Task StopAsync(CancellationToken cancellationToken = default);

    /// <summary>
    /// Every invoke sends exactly one argument, which may be null.
    /// </summary>
    Task InvokeAsync(string methodName, object? arg, CancellationToken cancellationToken = default);

    Task<TResult> InvokeAsync<TResult>(string methodName, object? arg, CancellationToken cancellationToken = default);
}
