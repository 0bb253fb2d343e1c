using System.Diagnostics.CodeAnalysis;

namespace CyroRex.WebSockets;

/// <summary>
/// Socket message receive options.
/// </summary>
public sealed class ReceiveOptions
{
    /// <summary>
    /// Null means that no custom filter is set.
    /// </summary>
    private Func<WebSocketMessage, bool>? _filter;

    /// <summary>
    /// Gets or sets priority for the awaiter. Default <see cref="Priority.Medium"/>
    /// </summary>
    public int? Priority { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the message await is exclusive. If this is
    /// true, any less prioritized message awaiters will not receive the message. Default false.
    /// </summary>
    public bool IsExclusive { get; set; }

    /// <summary>
    /// Gets or set the value indicating whether the awaiter is private and should not get added to the
    /// socket message awaiter collection. Default false.
    /// </summary>
    public bool IsPrivate { get; set; }

    /// <summary>
    /// Gets or sets the value indicating whether the incoming message is received and should NOT get forwarded
    /// to <see cref="IWebSocketClient" /> or other message awaiters. Default true.
    /// </summary>
    internal bool Receive { get; set; } = true;

    /// <summary>
    /// Gets or sets message filter that prevents the message from being received if it evaluates to
    /// false. Default evaluates to true.
    /// </summary>
    public Func<WebSocketMessage, bool> Filter
    {
        // The getter never returns null. While no filter is set, or after null is assigned, it
        // returns the default filter.
        get => _filter ?? WebSocketMessageAwaiter.DefaultFilter;
        // AllowNull lets callers assign null without a nullable warning, which resets the filter
        // to the default.
        [param: AllowNull]
        set => _filter = value;
    }

    /// <summary>
    /// Gets or sets the cancellation token for the awaiter.
    /// </summary>
    public CancellationToken CancellationToken { get; set; }

    /// <summary>
    /// Gets or sets the value indicating timeout after which to cancel the awaiter. Default null.
    /// </summary>
    public TimeSpan? ResponseTimeout { get; set; }
}
