/*
 * Reports the lifetime state of an instance of T and raises an event when it changes.
 */
using System;

namespace WellaLio.API.DependencyInjection
{
    public interface IInstanceLifetime<T>
    {
        event Action<InstanceLifetimeState>? StateChanged;

        InstanceLifetimeState State { get; }
    }
}
