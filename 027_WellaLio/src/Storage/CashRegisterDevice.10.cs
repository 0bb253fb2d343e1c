/*
 * Each public method takes the device lock and opens a session, holding both while it stores one
 * record. Registration requests, registration responses, identities and external communications go
 * through ReadRecord. PrintAsync instead saves the print content as memory blocks and records them
 * in the index table. Registration requests and identities also raise a change event once the lock
 * and session are released.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using WellaLio;
using App.ValidationRules;
using App.RegistrationSync;
using Commands;
using Utilities;
using CollectionExtensions;
using BlockStorage;
using WellaLio.Storage.Indexing.Domain;
using Messages;
using WellaLio.Core.Data;
using WellaLio.Core.Services;
using IPrinterStatusProvider = Utilities.IPrinterStatusProvider;
using IRecordRepository = App.ValidationRules.IRecordRepository;

namespace Storage;

#region CashRegisterDevice
internal abstract partial class CashRegisterDevice : IRecordRepository, IIdentityRecordStore, ICertificateStore, IConnectionProvider, IPrinterStatusProvider, IPrinterStatusRepository, IDisposable
{
	public async Task SubmitLocationRegistrationAsync(LocationRegistrationRequestRecord registrationRequest, CancellationToken cancellationToken)
	{
		using (var @lock = await Lock.AcquireAsync(cancellationToken).ConfigureAwait(false))
		using (var session = await OpenSessionAsync(cancellationToken).ConfigureAwait(false))
		{
			await ReadRecord(session, registrationRequest).ConfigureAwait(false);
		}

		// Raised after both using blocks end, so handlers run without the lock held; if ReadRecord
		// throws, no event is raised.
		RegistrationRequestChanged?.Invoke(this, registrationRequest);
	}

	public async Task SubmitLocationRegistrationResponseAsync(LocationRegistrationResponseRecord registrationResponse, CancellationToken cancellationToken)
	{
		// Using declarations keep the lock and session until the method returns.
		using var @lock = await Lock.AcquireAsync(cancellationToken).ConfigureAwait(false);
		using var session = await OpenSessionAsync(cancellationToken).ConfigureAwait(false);

		await ReadRecord(session, registrationResponse).ConfigureAwait(false);
	}

	public async Task SaveIdentity(IdentityRecord identityRecord, CancellationToken cancellationToken)
	{
		using (var @lock = await Lock.AcquireAsync(cancellationToken).ConfigureAwait(false))
		using (var session = await OpenSessionAsync(cancellationToken).ConfigureAwait(false))
		{
			await ReadRecord(session, identityRecord).ConfigureAwait(false);
		}

		// As with registration requests, the event fires only after a successful store and outside
		// the lock.
		IdentityChanged?.Invoke(this, identityRecord);
	}

	public async Task<PrintResult> PrintAsync(PrintRecord printRecord, CancellationToken cancellationToken)
	{
		// Checked before the lock is taken, so a null record fails without waiting on other
		// callers.
		if (printRecord is null)
			throw new ArgumentNullException(nameof(printRecord));

		using var @lock = await Lock.AcquireAsync(cancellationToken).ConfigureAwait(false);
		using var session = await OpenSessionAsync(cancellationToken).ConfigureAwait(false);

		EntryStore entryStore;
		MemoryBlock block;

		try
		{
			// The table is opened with false before the content is saved; the returned store
			// receives the new entry further down.
			entryStore = await OpenIndexTableAsync(session, false).ConfigureAwait(false);
			Logger.LogDebug(Strings.GetTableString2606());
			var content = printRecord.Content.ToArray();
			block = await Memory.SaveRecordAsync(content, cancellationToken).ConfigureAwait(false);
			// Sets the storage's memory block count from the end address of the saved block's
			// range.
			session.Storage.SetMemoryBlocksCount(BlockRangeExtensions.GetEndAddress(block.Entry));
			Logger.LogInformation(Strings.GetTableString2607(), block.Entry.Address, block.Entry.BlocksCount);
		}
		catch (Exception ex)
		{
			// On any failure here the error is logged and rethrown, so no index entry is inserted.
			Logger.LogError(ex, Strings.GetTableString2608());
			throw;
		}

		// A print is stored as raw blocks, which the index table holds as an unknown entry.
		var entry = new UnknownEntry { Address = block.Entry.Address, BlocksCount = block.Entry.BlocksCount };
		// Validation is skipped for this insert.
		var options = new InsertOptionsBuilder().SetSkipValidation(true).Build();

		await ProcessSessionAsync(entry, options, entryStore, cancellationToken).ConfigureAwait(false);
		session.Storage.UpdateFromEntry(entry);

		// Opened again, this time with true, after the entry has been inserted and applied to
		// storage.
		await OpenIndexTableAsync(session, true).ConfigureAwait(false);

		// Only PrinterStatus.Ready counts as success; any other status returns false even though
		// the content is already saved and indexed.
		var printResult = new PrintResult(block.PrinterStatus == PrinterStatus.Ready);

		return printResult;
	}

	public async Task SendExternalCommunicationAsync(ExternalCommunicationRecord externalRecord, CancellationToken cancellationToken)
	{
		// Checked before the lock is taken, as in PrintAsync.
		if (externalRecord is null)
			throw new ArgumentNullException(nameof(externalRecord));

		using var @lock = await Lock.AcquireAsync(cancellationToken).ConfigureAwait(false);
		using var session = await OpenSessionAsync(cancellationToken).ConfigureAwait(false);

		await ReadRecord(session, externalRecord).ConfigureAwait(false);
	}
}
#endregion // CashRegisterDevice
