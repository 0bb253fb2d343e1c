using CyroRex.Portos.Link.Infrastructure.Services;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.ExportModules.Customers.Csv.Services
{
    /// <summary>
    /// Imports customer accounts from a CSV file to the server and exports them to one.
    /// </summary>
    public interface ICustomerCsvService
    {
        Task<ICustomerCsvImportResult> ImportFromCsvAsync(string csvFilePath, char separatorChar, IProgress<ProgressValue> progress, CancellationToken cancellationToken);

        Task ExportToCsvAsync(string csvFilePath, char separatorChar, IProgress<ProgressValue> progress, CancellationToken cancellationToken);
    }
}
