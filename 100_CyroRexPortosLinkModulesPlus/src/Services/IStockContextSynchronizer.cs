/*
 * Applies the pending changes of a delta context asynchronously, reporting multi-stage progress
 * and accepting a cancellation token.
 */
using CyroRex.Portos.Link.Modules.Plus.Models;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;

namespace CyroRex.Portos.Link.Modules.Plus.Services;

internal interface IStockContextSynchronizer
{
    Task SynchronizeAsync(IStockDeltaContext deltaContext, IProgress<MultiStageProgressUpdate> progress, CancellationToken cancellationToken);
}
