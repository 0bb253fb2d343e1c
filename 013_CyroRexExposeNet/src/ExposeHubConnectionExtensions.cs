/*
 * Adds a typed single-argument On overload that registers one parameter type and casts the first
 * received argument to T.
 */
using System;
using System.Threading.Tasks;

namespace CyroRex.Expose.Net;

internal static class ExposeHubConnectionExtensions
{
    public static IDisposable On<T>(this IExposeHubConnection self, string methodName, Func<T, Task> handler)
    {
        return self.On(methodName, new[] { typeof(T) }, args =>
        {
            return handler((T)args[0]);
        });
    }
}
