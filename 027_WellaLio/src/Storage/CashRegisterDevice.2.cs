/*
 * Assembles backup snapshots and manages device sessions for cash register storage.
 * OpenSessionAsync keeps one active session under a lock and carries the loaded index table over
 * from the previous session. CollectBlocks walks that index table and records, per cash register
 * code, where its newest entries and first unprocessed registration request sit.
 * VerifySessionAsync checks the stored signature of unprocessed requests against a freshly
 * computed fingerprint, then runs storage license verification, throwing if either check fails.
 */
using Microsoft.Extensions.Logging;
using WellaLio;

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Infrastructure.Storage.Core.Domain;
using WellaLio.Storage.Indexing.Exceptions;

namespace Storage;

internal abstract partial class CashRegisterDevice : global::App.ValidationRules.IRecordRepository, global::Utilities.IIdentityRecordStore, global::Utilities.ICertificateStore, global::Utilities.IConnectionProvider, global::Utilities.IPrinterStatusProvider, global::Utilities.IPrinterStatusRepository, IDisposable
{
    /// <summary>
    /// Builds a snapshot stamped with the provider's current time; revision is passed through
    /// unchanged, so it may be null.
    /// </summary>
    private async Task<BackupRecord> CollectBlocks(DeviceSession session, uint? revision)
    {
        var entries = new List<BackupRecordItem>();
        // Codes are resolved one at a time, so entries keep the order the index table returns them
        // in.
        foreach (var code in await session.IndexTable.GetCashRegisterCodesAsync(session.AbortToken).ConfigureAwait(false))
            entries.Add(await ResolveOrpCode(session.IndexTable, code, session.AbortToken).ConfigureAwait(false));
        return new BackupRecord(await this.dateTimeProvider.GetNowAsync(session.AbortToken).ConfigureAwait(false), revision, entries);
    }

    /// <summary>
    /// Runs seven sequential index lookups for one code; any lookup may yield null, and the nulls
    /// are stored as they are in the item.
    /// </summary>
    private static async Task<BackupRecordItem> ResolveOrpCode(EntryStore indexTable, ORPCode code, CancellationToken cancellationToken)
    {
        uint? certificateAddress = await indexTable.FindLastCertificateAddressAsync(code, cancellationToken).ConfigureAwait(false);
        uint? identityAddress = await indexTable.FindLastIdentityAddressAsync(code, cancellationToken).ConfigureAwait(false);
        uint? receiptRequestAddress = await indexTable.FindLastReceiptRequestAddressAsync(code, cancellationToken).ConfigureAwait(false);
        uint? receiptResponseAddress = await indexTable.FindLastReceiptResponseAddressAsync(code, cancellationToken).ConfigureAwait(false);
        uint? locationRequestAddress = await indexTable.FindLastLocationRequestAddressAsync(code, cancellationToken).ConfigureAwait(false);
        uint? locationResponseAddress = await indexTable.FindLastLocationResponseAddressAsync(code, cancellationToken).ConfigureAwait(false);
        // Unlike the other lookups, this one asks for the first unprocessed registration request,
        // not the last.
        uint? unprocessedAddress = await indexTable.FindFirstUnprocessedRegistrationRequestAddressAsync(code, cancellationToken).ConfigureAwait(false);
        return new BackupRecordItem(code, certificateAddress, identityAddress, receiptRequestAddress, receiptResponseAddress, locationRequestAddress, locationResponseAddress, unprocessedAddress);
    }

    private async Task<DeviceSession> OpenSessionAsync(CancellationToken cancellationToken)
    {
        // The lock keeps concurrent callers from replacing activeScope at the same time.
        using (await this.recordLock.AcquireAsync(cancellationToken).ConfigureAwait(false))
        {
            DeviceSession previous = this.activeScope;
            // Reusing the previous session's storage avoids reloading the index table; only a
            // missing table triggers LoadDeviceInfoAsync.
            SessionStorage storage = previous?.Storage ?? new SessionStorage();
            if (storage.IndexTable == null)
                storage.IndexTable = await this.LoadDeviceInfoAsync(cancellationToken).ConfigureAwait(false);
            // The old session is disposed only after its storage has been taken over, and the new
            // session is bound to this caller's token.
            previous?.Dispose();
            DeviceSession session = new DeviceSession(storage, cancellationToken);
            this.activeScope = session;
            return session;
        }
    }

    private async Task RestoreIndexTable(DeviceSession session)
    {
        global::BlockStorage.ReceiptRecord header = await this.FindLatestMemoryEntryHeaderAsync(session).ConfigureAwait(false);
        string signature = await this.GetRegistrationFingerprintAsync(session).ConfigureAwait(false);
        // The check is skipped when there is no header or the header has no signature; otherwise
        // any ordinal difference from the fingerprint throws.
        if (header != null && header.UnprocessedRequestsSignature != null && !StringComparer.Ordinal.Equals(header.UnprocessedRequestsSignature, signature))
            throw new IndexTableIntegrityException();
    }

    private async Task VerifySessionAsync(DeviceSession session)
    {
        // The signature check runs first, so a mismatch stops the call before license verification
        // and its timing.
        await this.RestoreIndexTable(session).ConfigureAwait(false);
        Stopwatch stopwatch = Stopwatch.StartNew();
        await this.ReleaseScope(session).ConfigureAwait(false);
        stopwatch.Stop();
        // The elapsed milliseconds cover only ReleaseScope, not the signature check.
        this.Logger.LogDebug(global::Messages.Strings.GetTableString2591(), stopwatch.ElapsedMilliseconds);
    }

    private async Task ReleaseScope(DeviceSession session)
    {
        global::App.Device.LicenseVerificationOutcome outcome = await this.VerifyStorageAsync(session).ConfigureAwait(false);
        // An outcome that did not complete never throws here; only a completed, invalid result
        // does.
        if (outcome.Completed && !outcome.Result.IsValid())
            throw LicenseInvalidException.FromVerificationResult(new LicenseVerificationResult(outcome.Result));
    }
}
