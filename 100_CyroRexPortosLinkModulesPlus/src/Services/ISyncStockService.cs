/*
 * BindTo connects a file or directory path to a delta context builder, and ExportAsync writes a
 * stock context to a path asynchronously.
 */
using CyroRex.Portos.Link.Modules.Plus.Models;

namespace CyroRex.Portos.Link.Modules.Plus.Services;

internal interface ISyncStockService
{
    void BindTo(string fileOrDirectoryPath, IStockDeltaContextBuilder builder);

    Task ExportAsync(string fileOrDirectoryPath, IStockContext context, CancellationToken cancellationToken);
}
