/*
 * Holds two request timeouts, Default at 5 seconds and Proxy at 60 minutes, and deep-clones
 * through a copy constructor that copies both values.
 */
using CommunityToolkit.Diagnostics;
using CyroRex.Cloneable;
using System;

namespace CyroRex.Expose.Net;

public sealed class ExposeClientRequestTimeoutOptions : IDeepCloneable<ExposeClientRequestTimeoutOptions>
{
    public static readonly TimeSpan DefaultDefault = TimeSpan.FromSeconds(5);
    public static readonly TimeSpan DefaultProxy = TimeSpan.FromMinutes(60);

    public ExposeClientRequestTimeoutOptions() { }

    public ExposeClientRequestTimeoutOptions(ExposeClientRequestTimeoutOptions options)
    {
        // Guard throws on a null source, so a bad copy fails here and not later on member access.
        Guard.IsNotNull(options);

        Default = options.Default;
        Proxy = options.Proxy;
    }

    public TimeSpan Default { get; set; } = DefaultDefault;

    public TimeSpan Proxy { get; set; } = DefaultProxy;

    public ExposeClientRequestTimeoutOptions DeepClone(DeepCloner? deepCloner = null)
    {
        // Both members are TimeSpan values, so the copy constructor already yields an independent
        // copy.
        return new ExposeClientRequestTimeoutOptions(this);
    }
}
