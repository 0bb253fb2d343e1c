/*
 * A shared do-nothing IDisposable for places that need no cleanup.
 */
using System;

namespace CyroRex.Portos.Core;

internal sealed class NoopDisposable : IDisposable
{
    public static readonly IDisposable Instance = new NoopDisposable();

    public void Dispose()
    {
    }
}
