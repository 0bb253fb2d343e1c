/*
 * Looks up identity and location-registration records and finds the latest valid memory entry
 * header for the device. Each public lookup takes the device lock, then opens a session and the
 * index table, and converts the found entry through RecordAsyncExtensions using Memory and
 * Serializer. Memory is cast to CertificateMemory and MemoryBlockReader here, so it must be both
 * or these casts throw. The header helper caches its first hit in the session storage, so later
 * calls skip the block scan.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using App.Printing.Storage;
using App.RegistrationSync;
using App.ValidationRules;
using BlockStorage;
using CollectionExtensions;
using WellaLio;
using Utilities;
using WellaLio.Core.Services;
using WellaLio.Core.Data;
using IPrinterStatusProvider = Utilities.IPrinterStatusProvider;
using IRecordRepository = App.ValidationRules.IRecordRepository;

namespace Storage;

internal abstract partial class CashRegisterDevice : IRecordRepository, IIdentityRecordStore, ICertificateStore, IConnectionProvider, IPrinterStatusProvider, IPrinterStatusRepository, IDisposable
{
    /// <summary>
    /// The lock is awaited before the session opens, and both are disposed in reverse order on
    /// return, so no other locked call can use the device in between.
    /// </summary>
    public async Task<IdentityRecord?> FindIdentity(ORPCode Target, CancellationToken Abort)
    {
        using IDisposable lockHandle = await Lock.AcquireAsync(Abort).ConfigureAwait(false);
        using DeviceSession session = await OpenSessionAsync(Abort).ConfigureAwait(false);
        EntryStore store = await OpenIndexTableAsync(session, false).ConfigureAwait(false);

        ShiftReportEntry? entry = await store.FindLatestIdentityAsync(Target, Abort).ConfigureAwait(false);

        // A missing entry yields null rather than an exception; conversion runs only for a found
        // entry.
        return entry is null ? null : await RecordAsyncExtensions.IdentityRecordAsync(entry, (CertificateMemory)Memory, Serializer, Abort).ConfigureAwait(false);
    }

    public async Task<LocationRegistrationRecordExchange?> GetLocationRegistrationAsync(ORPCode Target, CancellationToken Abort)
    {
        using IDisposable lockHandle = await Lock.AcquireAsync(Abort).ConfigureAwait(false);
        using DeviceSession session = await OpenSessionAsync(Abort).ConfigureAwait(false);
        EntryStore store = await OpenIndexTableAsync(session, false).ConfigureAwait(false);

        LocationRegistration? entry = await store.FindLatestLocationRegistrationAsync(Target, Abort).ConfigureAwait(false);

        return entry is null ? null : await RecordAsyncExtensions.LocationRecordExchangeAsync(entry, (CertificateMemory)Memory, Serializer, Abort).ConfigureAwait(false);
    }

    public async Task<IReadOnlyList<LocationRegistrationRecordExchange>> GetAllLocationRegistrationsAsync(CancellationToken Abort)
    {
        using IDisposable lockHandle = await Lock.AcquireAsync(Abort).ConfigureAwait(false);
        using DeviceSession session = await OpenSessionAsync(Abort).ConfigureAwait(false);
        EntryStore store = await OpenIndexTableAsync(session, false).ConfigureAwait(false);

        // A default-constructed filter is passed unchanged to the index lookup.
        LocationRegistrationFilter filter = new();

        IReadOnlyList<LocationRegistration> entries =
            await store.FindLatestLocationRegistrationsAsync(filter, Abort).ConfigureAwait(false);

        return await RecordAsyncExtensions.LocationRecordExchangeListAsync(entries, (CertificateMemory)Memory, Serializer, Abort).ConfigureAwait(false);
    }

    /// <summary>
    /// Needs an open session; its cancellation token comes from session.AbortToken rather than a
    /// parameter.
    /// </summary>
    private async Task<ReceiptRecord?> FindLatestMemoryEntryHeaderAsync(DeviceSession session)
    {
        ReceiptRecord? header = session.Storage.LatestMemoryEntryHeader;
        if (header != null)
        {
            return header;
        }

        BlockEnumerator blocks = ((MemoryBlockReader)Memory).CreateSession();
        while (await blocks.MoveNextAsync().ConfigureAwait(false))
        {
            // Cancellation is checked once per block, so a long scan stops between reads.
            session.AbortToken.ThrowIfCancellationRequested();

            BlockCursor cursor = blocks.Current;
            // Cursors that are unstructured or invalid are skipped without reading their blocks.
            if (!cursor.IsStructured || !cursor.IsValid)
            {
                continue;
            }

            // The cursor's own flags are not enough; the loaded blocks must also be structured and
            // valid before the header is used.
            LoadResult result = await ((CertificateMemory)Memory).ReadEntryBlocksAsync(cursor.Address, cursor.BlocksCount, session.AbortToken).ConfigureAwait(false);
            if (result.IsStructured && result.IsValid)
            {
                ReceiptRecord record = cursor.GetHeader();
                // Storing the header here makes the cached path above answer every later call on
                // this storage.
                return session.Storage.LatestMemoryEntryHeader = record;
            }
        }

        // A miss is not cached, so the next call scans all blocks again.
        return null;
    }
}
