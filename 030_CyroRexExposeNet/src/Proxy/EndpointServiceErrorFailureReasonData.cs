/*
 * Holds an optional HTTP status code and an optional socket error for an endpoint service failure;
 * either may be null, and record equality compares both.
 */
using System;
using System.Net;
using System.Net.Sockets;

namespace CyroRex.Expose.Net.Proxy;

public sealed record EndpointServiceErrorFailureReasonData
{
    public HttpStatusCode? StatusCode
    {
        get;
        init;
    }

    public SocketError? SocketErrorCode
    {
        get;
        init;
    }

    private Type EqualityContract => typeof( EndpointServiceErrorFailureReasonData );
}
