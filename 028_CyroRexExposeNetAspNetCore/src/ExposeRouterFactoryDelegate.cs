/*
 * Signature for code that builds an IExposeRouter from given ExposeRouterOptions.
 */
using CyroRex.Expose.Net.Routing;

namespace CyroRex.Expose.Net.AspNetCore
{
    public delegate IExposeRouter ExposeRouterFactoryDelegate(ExposeRouterOptions options);
}
