/*
 * Holds keep-alive ping settings for the client; each property starts from a public static default
 * (policy Always, a 30-second delay, a 5-second timeout) and callers can overwrite it.
 */
using System;
using System.Net.Http;

namespace CyroRex.Expose.Net;

public sealed class ExposeClientKeepAliveOptions
{
    public static readonly HttpKeepAlivePingPolicy DefaultKeepAlivePingPolicy = HttpKeepAlivePingPolicy.Always;

    public static readonly TimeSpan DefaultPingDelay = TimeSpan.FromSeconds(30);

    public static readonly TimeSpan DefaultPingTimeout = TimeSpan.FromSeconds(5);

    public HttpKeepAlivePingPolicy PingPolicy { get; set; } = DefaultKeepAlivePingPolicy;

    public TimeSpan PingDelay { get; set; } = DefaultPingDelay;

    public TimeSpan PingTimeout { get; set; } = DefaultPingTimeout;
}
