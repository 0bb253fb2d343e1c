/*
 * Hands out one shared Client, created lazily under a lock and rebuilt on demand after it is
 * dropped. A configuration change from the provider stores the new configuration and disposes the
 * current client, so the next GetClient builds one from it. If the client is disposed elsewhere,
 * its Disposed event clears the cached reference and reports Disposed through the lifetime setter.
 * GetClient reports Instantiated each time it creates a client. Every mutation of the client and
 * configuration fields happens under _syncRoot.
 */
using WellaLio.API.Configuration;
using Microsoft.Extensions.Logging;
using WellaLio.API.DependencyInjection;

namespace WellaLio.API;

public sealed class ClientProvider : IClientProvider, IDisposable
{
    private readonly IClientConfigurationProvider _clientConfigurationProvider;
    private readonly ILoggerFactory _loggerFactory;
    private readonly object _syncRoot;

    private ClientConfiguration? _clientConfiguration;
    private Client? _client;
    private bool _disposed;

    /// <summary>
    /// Starts as a no-op. It is passed by ref to DefaultInstanceLifetime in the constructor, the
    /// only place a readonly field can be written that way, so whatever is stored there is what
    /// GetClient and ClientDisposed invoke.
    /// </summary>
    private readonly Action<InstanceLifetimeState> _clientLifetimeStateSetter = (InstanceLifetimeState _) => { };

    public ClientProvider(IClientConfigurationProvider clientConfigurationProvider, ILoggerFactory loggerFactory)
    {
        _clientConfigurationProvider = clientConfigurationProvider;
        _loggerFactory = loggerFactory;
        _syncRoot = new();

        _clientConfigurationProvider.CurrentChanged += ClientConfigurationManagerCurrentChanged;

        Lifetime = new DefaultInstanceLifetime<Client>(ref _clientLifetimeStateSetter);
    }

    public IInstanceLifetime<Client> Lifetime { get; }

    public Client GetClient()
    {
        lock (_syncRoot)
        {
            // A new client is created only when none is cached: on first use, after a
            // configuration change, or after the client was disposed.
            if (_client is null)
            {
                _client = CreateClient();
                _client.Disposed += ClientDisposed;
                _clientLifetimeStateSetter(InstanceLifetimeState.Instantiated);
            }

            return _client;
        }
    }

    private Client CreateClient()
    {
        ClientConfiguration clientConfiguration = GetOrCreateClientConfiguration();
        Client client = new(clientConfiguration, _loggerFactory);

        return client;
    }

    /// <summary>
    /// Until a change event arrives, the provider's configuration is loaded and deep-cloned on
    /// every creation and never cached. After a change event, the configuration from the event is
    /// reused as is.
    /// </summary>
    private ClientConfiguration GetOrCreateClientConfiguration() =>
        _clientConfiguration ?? _clientConfigurationProvider.Load().DeepClone();

    public void Dispose()
    {
        if (_disposed)
            return;

        lock (_syncRoot)
        {
            _clientConfigurationProvider.CurrentChanged -= ClientConfigurationManagerCurrentChanged;

            _client?.Dispose();
            _client = null;
        }

        _disposed = true;
    }

    private void ClientConfigurationManagerCurrentChanged(ClientConfigurationManagerCurrentChanged args)
    {
        lock (_syncRoot)
        {
            _clientConfiguration = args.Configuration;

            // Monitor locks are reentrant, so if Dispose raises Disposed synchronously on this
            // thread, ClientDisposed can take _syncRoot again without deadlocking.
            _client?.Dispose();
            _client = null;
        }
    }

    private void ClientDisposed(object? sender, EventArgs e)
    {
        lock (_syncRoot)
        {
            Client client = (Client)sender!;
            // Unsubscribing keeps a disposed client from holding a reference back to this
            // provider.
            client.Disposed -= ClientDisposed;
            _client = null;
            _clientLifetimeStateSetter(InstanceLifetimeState.Disposed);
        }
    }
}
