/*
 * Hands a client-state-changed interceptor the WebSocket state change and a shared item bag, and
 * lets it trigger a restart through a callback that internal code supplies.
 */
using CyroRex.WebSockets;

namespace CyroRex.Expose.Net.Client.Commands.Share;

public sealed class ClientStateChangedInterceptorContext
{
    private readonly Action _restartAction;

    internal ClientStateChangedInterceptorContext(Action restartAction, WebSocketStateChange stateChange, IDictionary<string, object?> items)
    {
        _restartAction = restartAction;
        StateChange = stateChange;
        Items = items;
    }
        
    public WebSocketStateChange StateChange { get; }

    public IDictionary<string, object?> Items { get; }
        
    /// <summary>
    /// Invokes the stored callback directly and returns when it does; what a restart means is
    /// decided entirely by whoever built this context.
    /// </summary>
    public void Restart()
    {
        _restartAction();
    }
}
