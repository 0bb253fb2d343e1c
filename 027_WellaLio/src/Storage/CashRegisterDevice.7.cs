/*
 * Reads registration records from the device: each public method takes the device-wide Lock, opens
 * a session, opens the index table from that session and asks it for matching entries. For most of
 * these methods, the entries are then turned into exchange records through RecordAsyncExtensions,
 * using Memory as CertificateMemory together with Serializer. The nested using blocks dispose the
 * session before the lock is released. CountRecords takes indexLock instead and caches the index
 * table's block count in the session's storage.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using App.Printing.Storage;
using App.RegistrationSync;
using App.ValidationRules;
using CollectionExtensions;
using WellaLio;
using Utilities;
using WellaLio.Core.Services;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using IPrinterStatusProvider = Utilities.IPrinterStatusProvider;
using IRecordRepository = App.ValidationRules.IRecordRepository;

namespace Storage
{
	internal abstract partial class CashRegisterDevice : IRecordRepository, IIdentityRecordStore, ICertificateStore, IConnectionProvider, IPrinterStatusProvider, IPrinterStatusRepository, IDisposable
	{
		public async Task<ReceiptRegistrationRecordExchange> GetReceiptRegistrationAsync(ReceiptId id, CancellationToken abortToken)
		{
			// The lock is taken before the session is opened, so opening and reading are
			// serialized across callers; abortToken can end the wait for the lock.
			using (await Lock.AcquireAsync(abortToken).ConfigureAwait(false))
			{
				using (var session = await OpenSessionAsync(abortToken).ConfigureAwait(false))
				{
					var indexTable = await OpenIndexTableAsync(session, false).ConfigureAwait(false);

					var indexEntry = await indexTable.FindReceiptRegistrationAsync(id, abortToken).ConfigureAwait(false);

					if (indexEntry is not null)
					{
						// The cast throws InvalidCastException if Memory is not a
						// CertificateMemory.
						var receiptRecord = await RecordAsyncExtensions.ReceiptRecordExchangeAsync(indexEntry, (CertificateMemory)Memory, Serializer, abortToken).ConfigureAwait(false);

						return receiptRecord;
					}
					else
					{
						// A missing index entry yields null rather than an exception, so callers
						// must check the result.
						return null;
					}
				}
			}
		}

		public async Task<QueryResult<RegistrationRecordExchange>> QueryRegistrationsAsync(RegistrationQuery query, CancellationToken abortToken)
		{
			using (await Lock.AcquireAsync(abortToken).ConfigureAwait(false))
			{
				using (var session = await OpenSessionAsync(abortToken).ConfigureAwait(false))
				{
					var indexTable = await OpenIndexTableAsync(session, false).ConfigureAwait(false);

					var matches = await indexTable.FindRegistrationsAsync(query, abortToken).ConfigureAwait(false);

					// Same conversion as the single lookup, applied to every match the index table
					// returned.
					var result = await RecordAsyncExtensions.RegistrationQueryResultAsync(matches, (CertificateMemory)Memory, Serializer, abortToken).ConfigureAwait(false);

					return result;
				}
			}
		}

		public async Task<QueryCountResult> CountRegistrationsAsync(RegistrationQuery query, CancellationToken abortToken)
		{
			using (await Lock.AcquireAsync(abortToken).ConfigureAwait(false))
			{
				using (var session = await OpenSessionAsync(abortToken).ConfigureAwait(false))
				{
					var indexTable = await OpenIndexTableAsync(session, false).ConfigureAwait(false);

					// The count comes from the index table alone, with no records read from
					// memory.
					return await indexTable.CountRegistrationsAsync(query, abortToken).ConfigureAwait(false);
				}
			}
		}

		/// <summary>
		/// Only registrations the index table reports as unprocessed are listed, read from memory and
		/// handed out as exchange pointers.
		/// </summary>
		public async Task<RegistrationExchangeCursorResult> GetRegistrationCursorAsync(CancellationToken abortToken)
		{
			using (await Lock.AcquireAsync(abortToken).ConfigureAwait(false))
			{
				using (var session = await OpenSessionAsync(abortToken).ConfigureAwait(false))
				{
					var indexTable = await OpenIndexTableAsync(session, false).ConfigureAwait(false);

					var matches = await indexTable.FindRegistrationsAsync(new RegistrationQuery(new RegistrationFilter { ProcessStatus = RegistrationRecordProcessStatus.Unprocessed }), abortToken).ConfigureAwait(false);

					// Project wraps each exchange in an ExchangePointer, so the cursor exposes
					// only the IRegistrationRecordExchangePointer view.
					var result = (await RecordAsyncExtensions.RegistrationQueryResultAsync(matches, (CertificateMemory)Memory, Serializer, abortToken).ConfigureAwait(false))
							.Project<IRegistrationRecordExchangePointer>(exchange => new ExchangePointer(exchange));

					return RegistrationExchangeCursorResult.From(result);
				}
			}
		}

		/// <summary>
		/// Returns the index table's block count, reading it from the index table only when session
		/// storage has no stored value yet.
		/// </summary>
		private async Task<uint> CountRecords(DeviceSession session)
		{
			using (await indexLock.AcquireAsync(session.AbortToken).ConfigureAwait(false))
			{
				var storedCount = session.Storage.GetIndexTableBlocksCount();

				if (storedCount.HasValue)
				{
					// A stored value of 12, for example, returns 12 without touching the index
					// table.
					return storedCount.Value;
				}

				var count = await session.IndexTable.GetBlocksCountAsync(session.AbortToken).ConfigureAwait(false);

				// Storing the count lets later calls on this storage take the early return above.
				session.Storage.SetIndexTableBlocksCount(count);

				return count;
			}
		}
	}
}
