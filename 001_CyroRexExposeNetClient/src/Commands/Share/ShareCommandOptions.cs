/*
 * Client options: the server URL, which reads as the default server's URL when unset or set to
 * null, plus an optional deny-response factory and web proxy.
 */
using System.Diagnostics.CodeAnalysis;
using System.Net;

namespace CyroRex.Expose.Net.Client.Commands.Share;

public sealed class ShareCommandOptions
{
    public static readonly Uri DefaultUrl = ExposeServer.Default.Url;


    private Uri? _url;


    public Uri Url
    {
        get => _url ?? DefaultUrl;
        [param: AllowNull]
        set => _url = value;
    }

    public DenyResponseMessageFactoryAsyncDelegate? DenyResponseMessageFactory { get; set; }

    public IWebProxy? Proxy { get; set; }
}
