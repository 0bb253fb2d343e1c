/*
 * Loads stock data as an IStockContext asynchronously, reporting progress updates and accepting a
 * cancellation token.
 */
using CyroRex.Portos.Link.Modules.Plus.Models;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;

namespace CyroRex.Portos.Link.Modules.Plus.Services;

internal interface IStockContextProvider
{
    Task<IStockContext> GetStockContextAsync(IProgress<ProgressUpdate> progress, CancellationToken cancellationToken);
}
