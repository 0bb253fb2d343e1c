/*
 * Exposes the current client configuration, loads configuration, and raises an event when the
 * current one changes.
 */
using System;

namespace WellaLio.API.Configuration
{
    public interface IClientConfigurationProvider
    {
        ClientConfiguration Current { get; }

        event Action<ClientConfigurationManagerCurrentChanged>? CurrentChanged;

        ClientConfiguration Load();
    }
}
