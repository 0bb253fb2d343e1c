/*
 * Operations the KrosOmega module asks of the service layer. They build the PLU export context,
 * upload sales reports missing since a given sync date, and synchronise PLUs with progress
 * reporting and a returned count.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Portos.Link.ExportModules.KrosOmega.Models;
using CyroRex.Portos.Link.Infrastructure.Services;

namespace CyroRex.Portos.Link.ExportModules.KrosOmega.Services
{
    public interface IKrosOmegaServiceAdapter
    {
        Task<PlusExportContext> CreatePlusExportContext(CancellationToken cancellationToken);

        Task<SaleExportStatus> UploadMissingSalesReports(DateTime? lastSyncDate, CancellationToken cancellationToken);

        Task<long> SynchronizePlus(DateTime? lastSyncDate, IProgress<ProgressValue> progress, CancellationToken cancellationToken);
    }
}
