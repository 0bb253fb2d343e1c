/*
 * Adds storage checks and certificate lookups to the device, all working through a DeviceSession
 * and the device's shared Memory, Serializer and Logger. Storage verification first checks that
 * the device can handle the storage product, then reuses the last license check if it still covers
 * that product, and otherwise runs a new check under a timeout. Index-table restoration compares
 * two counters, and if too many entries are missing it refuses unless a full restore was asked
 * for. Certificate lookups query the session's index table and then read each record from device
 * memory.
 */
using WellaLio.Core.Services;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Data.Records;
#nullable disable
namespace Storage;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using WellaLio;

using Access;
using App.Device;
using App.Printing.Storage;
using App.RegistrationSync;
using App.ValidationRules;
using BlockStorage;
using CollectionExtensions;
using Commands;
using ConflictResolution;
using Messages;
using Utilities;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Extensions;
using WellaLio.Storage.Indexing.Services;

internal abstract partial class CashRegisterDevice:
	IRecordRepository,
	IIdentityRecordStore,
	ICertificateStore,
	IConnectionProvider,
	IPrinterStatusProvider,
	IPrinterStatusRepository,
	IDisposable
	{
	private async Task<LicenseVerificationOutcome> VerifyStorageAsync(DeviceSession session) {
		StorageInfo info = await this.Memory.GetStorageInfoAsync(session.AbortToken).ConfigureAwait(false);
		// An unsupported product fails before any license work; this throw happens outside the try
		// below, so it is not logged with the elapsed time.
		if (!this.CanHandleProduct((ProductId)info.Product))
		{
			string message = $"{Strings.mb()}{Strings.GetTableString2592()}{info.Product.Name}{Strings.GetTableString2593()}{info.Product.Version}{Strings.cg()}{Strings.mc()}";
			this.Logger.LogError(message);
			throw new StorageVerificationException(message);
		}
		LicenseVerificationOutcome lastVerification = this.LicenseVerificationService.LastVerification;
		// The cached outcome is reused only if it finished, was not invalidated, found the storage
		// valid, and was made for the same product that the storage reports now.
		if (info.Product is not null && lastVerification is not null && lastVerification.Completed && !lastVerification.Invalidated && lastVerification.Result.Storage.IsValid && lastVerification.Result.Request.Storage.GetProduct() == info.Product)
		{
			return lastVerification;
		}
		Stopwatch stopwatch = Stopwatch.StartNew();
		// If loading the product info fails, the warning is logged and verification still runs
		// with dic left null.
		DistinguishedNameParts dic = null;
		try
		{
			dic = await this.LoadStorageProductInfo(session).ConfigureAwait(false);
		}
		catch (Exception ex)
		{
			this.Logger.LogWarning(ex, Strings.GetTableString2594());
		}
		try
		{
			using (CancellationTokenSource cancellation = CancellationTokenSource.CreateLinkedTokenSource(session.AbortToken))
			{
				// The check stops at the connection timeout or when the session is aborted, whichever
				// comes first.
				cancellation.CancelAfter((int)ConnectionTimeoutMs);
				LicenseVerificationOutcome outcome = await this.LicenseVerificationService.VerifyStorageAsync(dic, info, false, cancellation.Token).ConfigureAwait(false);
				// Network and cancellation errors are not thrown, so the outcome carrying such an
				// error is returned to the caller.
				if (outcome.Error != null && !(outcome.Error is WebException) && !(outcome.Error is HttpRequestException) && !(outcome.Error is OperationCanceledException))
				{
					throw outcome.Error;
				}
				// A completed check that finds invalid storage fails with the first error alert's
				// message, which is null when there is no alert.
				if (outcome.Completed && !outcome.Result.Storage.IsValid)
				{
					throw new StorageVerificationException(outcome.Result.Storage.GetErrorAlerts().FirstOrDefault()?.Message);
				}
				stopwatch.Stop();
				this.Logger.LogDebug(Strings.tR(), stopwatch.ElapsedMilliseconds);
				return outcome;
			}
		}
		catch (Exception ex)
		{
			// Errors thrown inside this block, including the two above, are logged with the
			// elapsed time and then rethrown unchanged.
			this.Logger.LogDebug(ex, Strings.tr(), stopwatch.ElapsedMilliseconds);
			throw;
		}
	}

	private async Task RestoreIndexTableWithProgress(DeviceSession session, IndexTableRestorationMode restorationMode, IProgress<IIndexTableRestorationStatus> progress, bool fullRestore) {
		uint startCount = await this.CountRecords(session).ConfigureAwait(false);
		uint endCount = await this.CountPendingRequests(session).ConfigureAwait(false);
		uint missing = endCount - startCount;
		// Equal counts mean nothing is missing, so full progress is reported and no restore runs.
		if (missing == 0u)
		{
			progress?.Report(new WellaLio.Infrastructure.Storage.Data.IndexTableRestorationStatus(endCount, endCount));
			return;
		}
		if (startCount > endCount)
		{
			string message = $"{Strings.GetTableString2595()}{startCount}{Strings.GetTableString2596()}{endCount}{Strings.BP()}";
			this.Logger.LogError(message);
			throw new StorageException(message);
		}
		this.Logger.LogWarning(Strings.GetTableString2597(), missing, startCount, endCount);
		// This throws only when more than 50 entries are missing and fullRestore is false. For
		// example, counts 100 and 130 give 30 missing, so the restore proceeds; counts 100 and 200
		// give 100 missing, so it throws unless fullRestore is set.
		if (!(missing <= 50u | fullRestore))
		{
			string message = $"{Strings.GetTableString2599()}{Strings.GetTableString2600()}{missing}{Strings.GetTableString2601()}{startCount}{Strings.cf()}{Strings.GetTableString2602()}{endCount}{Strings.BP()}";
			this.Logger.LogError(message);
			throw new StorageException(message);
		}
		this.Logger.LogDebug(Strings.GetTableString2598());
		BlockUsage usage = new BlockUsage(startCount, endCount);
		IndexTableRestoreResult result = await IndexTableRestorer.Create(session.IndexTable, (MemoryBlockReader)this.Memory, this.Serializer, restorationMode, usage).RestoreAsync(progress, session.AbortToken).ConfigureAwait(false);
		// Restored and replaced entries are both fed back so the session's storage view matches
		// the rebuilt table.
		IEnumerable<StorageEntry> entries = result.Restored.Concat(result.Replaced);
		session.Storage.UpdateFromEntries(entries);
		IndexTableRestoreResultLogOptions settings = new IndexTableRestoreResultLogOptions
		{
			LogLevel = LogLevel.Information,
			PrintEntries = true,
			EntrySerializer = new EntryPointerJsonSerializer()
		};
		await result.LogAsync(this.Logger, session.IndexTable, settings, session.AbortToken).ConfigureAwait(false);
	}

	public async Task<IReadOnlyList<CertificateRecord>> FindCertificates(CertificateRecordFilter filter, CancellationToken cancellationToken) {
		// The device lock is held for the whole session and released after the session is
		// disposed, because using blocks dispose in reverse order.
		using (await this.Lock.AcquireAsync(cancellationToken).ConfigureAwait(false))
		using (DeviceSession session = await this.OpenSessionAsync(cancellationToken).ConfigureAwait(false))
		{
			EntryStore indexTable = await this.OpenIndexTableAsync(session, false).ConfigureAwait(false);
			IReadOnlyList<DailyReportEntry> entries = await indexTable.FindCertificatesAsync(filter, cancellationToken).ConfigureAwait(false);
			// This reads the full records from device memory for the index entries found above.
			return await RecordAsyncExtensions.CertificateRecordListAsync(entries, (CertificateMemory)this.Memory, this.Serializer, cancellationToken).ConfigureAwait(false);
		}
	}

	private async Task<CertificateRecord> LoadCertificateRecord(DeviceSession session) {
		DailyReportEntry entry = await session.IndexTable.FindFirstCertificateAsync(session.AbortToken).ConfigureAwait(false);
		// Null means the index table holds no certificate entry.
		if (entry == null)
		{
			return null;
		}
		return await RecordAsyncExtensions.CertificateRecordAsync(entry, (CertificateMemory)this.Memory, this.Serializer, session.AbortToken).ConfigureAwait(false);
	}
}
