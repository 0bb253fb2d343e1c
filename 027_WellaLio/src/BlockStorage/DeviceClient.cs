// Stand-in for the CHDU Lite device client library, which isn't available here: no file holds it and
// its frame format is described nowhere, so it reaches no device. Every command throws the storage's
// not-found exception; only the members this project calls.
#nullable enable

using System;
using System.Threading;
using System.Threading.Tasks;
using App.Transport;
using ChduLite.Initialization;
using CollectionExtensions;
using Messages;
using Microsoft.Extensions.Logging;
using Protocol;
using WellaLio;

namespace BlockStorage;

/// <summary>
/// The CHDU Lite commands over one serial link: status, drawer, block writes and reads. Dispose
/// closes the link only when this client owns it.
/// </summary>
internal sealed class DeviceClient : IDisposable
{
    private readonly SerialPortHandle transport;
    private readonly bool ownsTransport;
    private readonly ILogger<DeviceClient> logger;
    private bool disposed;

    public DeviceClient(SerialPortHandle transport, bool ownsTransport, ILoggerFactory loggerFactory)
    {
        this.transport = transport ?? throw new ArgumentNullException(nameof(transport));
        this.ownsTransport = ownsTransport;
        logger = (loggerFactory ?? throw new ArgumentNullException(nameof(loggerFactory))).CreateLogger<DeviceClient>();
    }

    /// <summary>The serial link, which reports its connection changes and errors.</summary>
    public ConnectionEventSource TransportConnection => (ConnectionEventSource)transport;

    public Task<CommandResponse> GetStatusAsync(CancellationToken cancellationToken) => NoDevice<CommandResponse>();

    public Task OpenDrawerAsync(FailureReason pin, CancellationToken cancellationToken) => NoDevice<object>();

    public Task<WriteResponse> WriteAsync(BlockBytes block, CancellationToken cancellationToken) => NoDevice<WriteResponse>();

    public Task<Block> ReadBlockAsync(BlockAddress address, CancellationToken cancellationToken) => NoDevice<Block>();

    public Task<Block[]> ReadBlocksAsync(BlockAddress address, uint count, CancellationToken cancellationToken) => NoDevice<Block[]>();

    private Task<T> NoDevice<T>()
    {
        if (disposed)
            throw new ObjectDisposedException(nameof(DeviceClient));

        logger.LogWarning("The CHDU Lite device library is not available, so no CHDU Lite device can be reached.");
        return Task.FromException<T>(new StorageNotFoundException());
    }

    public void Dispose()
    {
        if (disposed)
            return;

        if (ownsTransport)
            transport.Dispose();

        disposed = true;
    }
}
