/*
 * Pairs a begin-proxy request with the task that completes with its proxy result; AsTask returns
 * that same task without wrapping it.
 */
using CyroRex.Expose.Net.Tunneling;

namespace CyroRex.Expose.Net;

internal sealed record BeginTunnelEndpointProxyResult
{
    private readonly Task<TunnelEndpointProxyResult> _task;

    public BeginTunnelEndpointProxyResult(TunnelEndpointBeginProxyRequest2 request, Task<TunnelEndpointProxyResult> task)
    {
        this.Request = request;
        this._task = task;
    }

    public TunnelEndpointBeginProxyRequest2 Request { get; }

    public Task<TunnelEndpointProxyResult> AsTask()
    {
        return this._task;
    }
}
