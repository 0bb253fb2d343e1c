/*
 * On each proxy creation, invokes the optional handler first, then the virtual hook that
 * subclasses can override.
 */
using System;

namespace CyroRex.Expose.Net;

internal class DefaultExposeClientCreateProxyInterceptor : IExposeClientCreateProxyInterceptor
{
    public void ProxyCreated()
    {
        this.ProxyCreatedHandler?.Invoke();
        this.OnProxyCreated();
    }

    public Action? ProxyCreatedHandler { get; set; }

    protected virtual void OnProxyCreated() { }
}
