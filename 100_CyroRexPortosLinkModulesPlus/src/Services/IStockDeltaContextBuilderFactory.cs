/*
 * Creates a delta context builder asynchronously, reporting progress updates and accepting a
 * cancellation token.
 */
using CyroRex.Portos.Link.Modules.Plus.Models;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;

namespace CyroRex.Portos.Link.Modules.Plus.Services;

internal interface IStockDeltaContextBuilderFactory
{
    Task<IStockDeltaContextBuilder> CreateAsync(IProgress<ProgressUpdate> progress, CancellationToken cancellationToken);
}
