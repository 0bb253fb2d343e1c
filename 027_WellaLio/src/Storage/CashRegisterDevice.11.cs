/*
 * Runs device storage work behind a shared Lock: certificate saves and index-table restoration
 * each open their own session, and printer-status queries go to the connection options under the
 * same lock. A certificate save writes the record, then opens the index table, and raises
 * CertificateChanged only after the lock and session are released. When the connection state
 * changes to anything other than Connected, the handler resets and disposes the active session
 * under recordLock. Inserts go through an entry store, and their timing is logged at debug level.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using WellaLio;
using Microsoft.Extensions.Logging;
using App.RegistrationSync;
using App.ValidationRules;
using Commands;
using Messages;
using Utilities;
using WellaLio.Core.Data;
using WellaLio.Core.Services;
using WellaLio.Core.Data.Records;
using IPrinterStatusProvider = Utilities.IPrinterStatusProvider;
using IRecordRepository = App.ValidationRules.IRecordRepository;

namespace Storage
{
	internal abstract partial class CashRegisterDevice : IRecordRepository, IIdentityRecordStore, ICertificateStore, IConnectionProvider, IPrinterStatusProvider, IPrinterStatusRepository, IDisposable
	{
		public async Task SaveCertificate(CertificateRecord record, CancellationToken cancellationToken)
		{
			using (await Lock.AcquireAsync(cancellationToken).ConfigureAwait(false))
			using (var session = await OpenSessionAsync(cancellationToken).ConfigureAwait(false))
			{
				await ReadRecord(session, record).ConfigureAwait(false);
			}

			// Raised outside both using blocks, so handlers run with Lock released and the session
			// disposed; it is skipped if the save throws.
			CertificateChanged?.Invoke(this, record);
		}

		private async Task ProcessSessionAsync(
			StorageEntry record,
			PrintOptions options,
			EntryStore dic,
			CancellationToken cancellationToken)
		{
			if (dic == null)
			{
				throw new ArgumentNullException(nameof(dic));
			}

			if (record == null)
			{
				throw new ArgumentNullException(nameof(record));
			}

			try
			{
				// Only the insert is timed; if it throws, both debug logs are skipped.
				Stopwatch stopwatch = Stopwatch.StartNew();

				await dic.InsertAsync(record, options, cancellationToken).ConfigureAwait(false);

				stopwatch.Stop();

				Logger.LogDebug(Strings.GetTableString2609(), record.Id);
				Logger.LogDebug(Strings.GetTableString2610(), stopwatch.ElapsedMilliseconds);
			}
			catch (OperationCanceledException)
			{
				Logger.LogWarning(Strings.GetTableString2611());

				// Cancellation is logged as a warning rather than an error and rethrown unchanged.
				throw;
			}
			catch (Exception e)
			{
				Logger.LogError(e, Strings.GetTableString2612() + e.Message);

				throw;
			}
		}

		/// <summary>
		/// Because this is async void, its exceptions cannot reach the caller, so the catch below
		/// logs every failure instead of propagating it.
		/// </summary>
		private async void OnConnectionStateChanged(object sender, RecordRepositoryConnectionStateChange change)
		{
			Logger.LogInformation(Strings.GetTableString2613(), change.OldState, change.NewState);

			if (change.NewState == RecordRepositoryConnectionState.Connected)
			{
				return;
			}

			try
			{
				// CancellationToken.None makes teardown wait for recordLock however long it is
				// held.
				using (await recordLock.AcquireAsync(CancellationToken.None).ConfigureAwait(false))
				{
					DeviceSession session = activeScope;

					// A null activeScope means there is no session to tear down.
					if (session != null)
					{
						Logger.LogInformation(Strings.GetTableString2614());

						session.Storage.Reset();
						session.Dispose();
					}
				}
			}
			catch (Exception e)
			{
				Logger.LogError(e, Strings.GetTableString2615());
			}
		}

		/// <exception cref="OperationCanceledException">
		/// The operation has been canceled.
		/// </exception>
		public async Task<PrinterStatus> GetPrinterStatus(DrawerPin drawerPin, CancellationToken cancellationToken)
		{
			using (await Lock.AcquireAsync(cancellationToken).ConfigureAwait(false))
			{
				try
				{
					// Failures are logged and rethrown; the using block releases Lock in both
					// cases.
					return await connectionOptions.GetPrinterStatus(drawerPin, cancellationToken).ConfigureAwait(false);
				}
				catch (Exception e)
				{
					Logger.LogError(e, Strings.GetTableString2616());

					throw;
				}
			}
		}

		/// <exception cref="OperationCanceledException">
		/// The operation has been canceled.
		/// </exception>
		public async Task RestoreIndexTableAsync(
			IndexTableRestorationMode restorationMode,
			IProgress<IIndexTableRestorationStatus> progress,
			CancellationToken cancellationToken)
		{
			using (await Lock.AcquireAsync(cancellationToken).ConfigureAwait(false))
			using (var session = await OpenSessionAsync(cancellationToken).ConfigureAwait(false))
			{
				// The index table is opened on this session before restoration runs against it.
				await OpenIndexTableAsync(session, false).ConfigureAwait(false);
				await RestoreIndexTableWithProgress(session, restorationMode, progress, true).ConfigureAwait(false);
			}
		} // eo RestoreIndexTableAsync

		private async Task<StorageEntry> ReadRecord(DeviceSession session, Record record)
		{
			StorageEntry entry = await WriteRecord(session, record).ConfigureAwait(false);

			try
			{
				await OpenIndexTableAsync(session, true).ConfigureAwait(false);
			}
			catch (OperationCanceledException e) when (e.CancellationToken == session.AbortToken)
			{
			}

			return entry;
		}

		private async Task SaveRecordAsync(DeviceSession session, Record record)
		{
			// Records that are not CashRegisterRecord are ignored without error.
			if (record is CashRegisterRecord cashRegisterRecord)
			{
				await SaveCashRegisterRecordAsync(session, cashRegisterRecord).ConfigureAwait(false);
			}
		}
	}
}
