/*
 * Sends ChduLite commands, either without a reply or returning a typed response, with
 * cancellation; the transport itself is IDisposable.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.ChduLite.Commands;

namespace CyroRex.ChduLite.Transport
{
    internal interface ICommandTransport : IDisposable
    {
        Task ExecuteCommandAsync(ChduLiteCommand command, CancellationToken cancellationToken);

        Task<TResponse> ExecuteCommandAsync<TResponse>(ChduLiteCommand<TResponse> command, CancellationToken cancellationToken);
    }
}
