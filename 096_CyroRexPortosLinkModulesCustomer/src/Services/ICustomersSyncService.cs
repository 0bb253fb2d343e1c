using CyroRex.Portos.Link.Business.Models;
using CyroRex.PrismWpfApp.Modules.Interactivity.Abstractions;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.Modules.Customers.Services;

/// <summary>
/// Imports customer accounts from a file into the server and exports them from the server to a file.
/// </summary>
internal interface ICustomersSyncService
{
    Task<IBatchResult> ImportAsync(string filePath, IProgress<MultiStageProgressUpdate> progress, CancellationToken cancellationToken = default);

    Task ExportAsync(string filePath, IProgress<ProgressUpdate> progress, CancellationToken cancellationToken = default);
}
