/*
 * Carries the proxy manager's settings. An unset or null Url falls back to the V2 server's URL,
 * which its constructor guarantees is non-null and absolute.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;

namespace CyroRex.Expose.Net;

internal sealed class ExposeProxyManagerOptions
{
    private Uri? _url;

    public Uri Url
    {
        get => _url ?? ExposeServer.V2.Url;
        [param: AllowNull]
        set => _url = value;
    }

    public DenyResponseMessageFactoryAsyncDelegate? DenyResponseMessageFactory { get; set; }

    public IWebProxy? Proxy { get; set; }
}
