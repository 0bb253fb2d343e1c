/*
 * Proxy manager settings; an unset or null Url reads back as the default server's URL.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Net;

namespace CyroRex.Expose.Net.Client;

internal sealed class ExposeProxyManagerOptions
{
    private Uri? _url;

    public Uri Url
    {
        get => _url ?? ExposeServer.Default.Url;
        [param: AllowNull] set => _url = value;
    }

    public DenyResponseMessageFactoryAsyncDelegate? DenyResponseMessageFactory { get; set; }

    public IWebProxy? Proxy { get; set; }
}
