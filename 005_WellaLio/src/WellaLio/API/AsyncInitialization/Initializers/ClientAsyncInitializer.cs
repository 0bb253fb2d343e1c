/*
 * Keeps a client initialized in the background. It starts a new initialization run whenever the
 * client's instance lifetime reports Instantiated or Uninstantiated, and cancels the run in
 * progress when it reports Disposed. InitializeAsync gets the current client from the provider and
 * passes it to TryInitializeAsync. That method runs one attempt at a time under an async lock and
 * does nothing if this same client instance already succeeded. Otherwise it awaits the client's
 * own InitializeAsync with a token linked to the caller's token and to a per-run source held in
 * _cts. A failure is logged and leaves _initialized false, so a later call tries again.
 */
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Nito.AsyncEx;
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.API.DependencyInjection;
using Client = WellaLio.Client;

namespace WellaLio.API.AsyncInitialization.Initializers
{
    public sealed class ClientAsyncInitializer : IAsyncInitializer, IDisposable
    {
        private readonly IClientProvider _clientProvider;
        private readonly IInstanceLifetime<Client> _clientInstanceLifetime;
        private readonly IApplicationLifetime _applicationLifetime;
        private readonly ILogger<ClientAsyncInitializer> _logger;
        /// <summary>
        /// Lets only one TryInitializeAsync run proceed at a time; a caller that waits then checks
        /// whether the earlier run already initialized the same client.
        /// </summary>
        private readonly AsyncLock _initializeLock;

        /// <summary>
        /// Cancellation source of the run in progress, or null between runs; the Disposed lifetime
        /// event and Dispose cancel the run through it.
        /// </summary>
        private CancellationTokenSource? _cts;        
        private bool _initialized;
        /// <summary>
        /// Client whose initialization last succeeded, compared by reference, so a new instance
        /// from the provider starts a fresh run.
        /// </summary>
        private Client? _client;

        public ClientAsyncInitializer(
            IClientProvider clientProvider,
            IInstanceLifetime<Client> clientInstanceLifetime,
            IApplicationLifetime applicationLifetime,
            ILogger<ClientAsyncInitializer> logger)
        {
            _clientProvider = clientProvider;
            _clientInstanceLifetime = clientInstanceLifetime;
            _applicationLifetime = applicationLifetime;
            _logger = logger;

            _client = null;
            _initialized = false;
            _initializeLock = new AsyncLock();

            // Because the handler is attached here, lifetime changes start initialization without
            // any explicit InitializeAsync call; Dispose detaches it.
            clientInstanceLifetime.StateChanged += ClientInstanceLifetime_StateChanged;
        }

        /// <summary>
        /// An exception from getting the client is logged and a completed task is returned, so a
        /// caller awaiting this is not failed by it.
        /// </summary>
        public Task InitializeAsync(CancellationToken cancellationToken = default)
        {
            try
            {
                var client = _clientProvider.GetClient();

                var task = TryInitializeAsync(client, cancellationToken);
                return task;
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Client initialization failed");
                return Task.CompletedTask;
            }
        }

        private async Task TryInitializeAsync(Client client, CancellationToken cancellationToken = default)
        {
            if (client == null)
            {
                throw new ArgumentNullException(nameof(client));
            }

            using (await _initializeLock.LockAsync(cancellationToken)
                .ConfigureAwait(false))
            {
                // Example: with client A initialized, another call with A returns here; if the
                // provider now returns B, the state is cleared and B is initialized.
                if (_initialized && _client == client)
                {
                    return;
                }

                // Clearing the state before the attempt means a failed or cancelled attempt leaves
                // no client marked as initialized.
                _initialized = false;
                _client = null;

                // The linked token fires when either the caller's token is cancelled or _cts is
                // cancelled by disposal.
                using (_cts = new CancellationTokenSource())
                using (var lts = CancellationTokenSource.CreateLinkedTokenSource(_cts.Token, cancellationToken))
                {
                    try
                    {
                        var sw = Stopwatch.StartNew();

                        await client!.InitializeAsync(lts.Token)
                            .ConfigureAwait(false);

                        sw.Stop();

                        _logger.LogDebug(
                            message: "Inicializácia klienta trvala {ElapsedMilliseconds}ms",
                            sw.ElapsedMilliseconds);

                        _client = client;
                        _initialized = true;
                    }
                    catch (Exception ex)
                    {
                        // Cancellation also ends up here, because OperationCanceledException
                        // derives from Exception; it is logged rather than rethrown.
                        _logger.LogWarning(ex, "Inicializácia klienta zlyhala");

                        _client = null;
                        _initialized = false;
                    }
                }

                // The using block has already disposed this source; setting it to null shows the
                // Disposed handler and Dispose that no run is in progress.
                _cts = null;
            }
        }

        private void ClientInstanceLifetime_StateChanged(InstanceLifetimeState state)
        {
            if (state == InstanceLifetimeState.Instantiated)
            {
                // There might be a request right away that needs to initialize the client.
                // Do not await InitializeAsync cause it would block other service initialization.
                Task.Run(() => InitializeAsync(_applicationLifetime.ApplicationStopping));
            }
            else if (state == InstanceLifetimeState.Disposed)
            {
                try
                {
                    _cts?.Cancel();
                    _cts?.Dispose();
                    _cts = null;
                }
                catch (ObjectDisposedException)
                {
                    // Ignore the exception. This can occur if the client has been disposed externally.
                }
            }
            else if (state == InstanceLifetimeState.Uninstantiated)
            {
                // As with Instantiated, the run is not awaited and ends when the application
                // stops.
                Task.Run(() => InitializeAsync(_applicationLifetime.ApplicationStopping));
            }
        }

        /// <summary>
        /// The _disposed flag makes sure cancelling and detaching the handler happen only once,
        /// even if Dispose is called again.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!_disposed)
            {
                if (disposing)
                {
                    try
                    {
                        _cts?.Cancel();
                        _cts?.Dispose();
                        _cts = null;
                    }
                    catch (ObjectDisposedException)
                    {
                        // Ignore the exception. This can occur if the client has been disposed externally.
                    }

                    _clientInstanceLifetime.StateChanged -= ClientInstanceLifetime_StateChanged;
                }

                _disposed = true;
            }
        }

        private bool _disposed;
        public void Dispose()
        {
            // Neměňte tento kód. Vložte kód pro vyčištění do metody Dispose(bool disposing), která je uvedena výše.
            Dispose(disposing: true);
        }
    }
}
