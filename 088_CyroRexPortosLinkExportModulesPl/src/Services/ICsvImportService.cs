/*
 * Contract for importing PLUs from a CSV file with a chosen separator, reporting progress and
 * returning counts and warnings, and for exporting PLUs to CSV.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.Portos.Link.ExportModules.Plus.Csv.Models;
using CyroRex.Portos.Link.Infrastructure.Services;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace CyroRex.Portos.Link.ExportModules.Plus.Csv.Services
{
	public interface ICsvImportService
	{
		Task<ICsvImportResult> ImportFromCsvAsync (string csvFilePath, char separatorChar, UserInfo userInfo, IProgress<ProgressValue> progress, CancellationToken cancellationToken);
		Task ExportToCsvAsync (string csvFilePath, char separatorChar, IProgress<ProgressValue> progress, CancellationToken cancellationToken);
	}
}
