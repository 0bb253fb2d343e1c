/*
 * Reads three kinds of stored records from the device, and every method follows the same sequence.
 * It takes the device lock, opens a session and opens the index table with false. It then queries
 * the latest entries and converts them using Memory and Serializer. Both using declarations
 * release at method exit, so the lock covers the conversion too, and the session is disposed
 * before the lock.
 */
using System;
using System.Collections.Generic;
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
using WellaLio.Core.Data.Records;
using WellaLio.Core.Data.Queries;
using IPrinterStatusProvider = Utilities.IPrinterStatusProvider;
using IRecordRepository = App.ValidationRules.IRecordRepository;

namespace Storage;

internal abstract partial class CashRegisterDevice : IRecordRepository, IIdentityRecordStore, ICertificateStore, IConnectionProvider, IPrinterStatusProvider, IPrinterStatusRepository, IDisposable
{
    /// <summary>
    /// Waiting for the lock honours cancellation, so a cancelled token throws before any session is
    /// opened.
    /// </summary>
    public async Task<IReadOnlyList<CertificateRecord>> GetCertificates(CancellationToken cancellationToken)
    {
        using IDisposable disposable = await Lock.AcquireAsync(cancellationToken).ConfigureAwait(false);
        using DeviceSession session = await OpenSessionAsync(cancellationToken).ConfigureAwait(false);
        EntryStore store = await OpenIndexTableAsync(session, false).ConfigureAwait(false);
        // A new, unconfigured filter is built for each call.
        IReadOnlyList<DailyReportEntry> entries = await store.FindLatestCertificatesAsync(new CertificateRecordFilter(), cancellationToken).ConfigureAwait(false);
        // The cast requires Memory to be a CertificateMemory at runtime, or InvalidCastException
        // is thrown.
        return await RecordAsyncExtensions.CertificateRecordListAsync((IReadOnlyCollection<DailyReportEntry>)entries, (CertificateMemory)Memory, Serializer, cancellationToken).ConfigureAwait(false);
    }

    public async Task<IReadOnlyList<IdentityRecord>> GetIdentities(CancellationToken cancellationToken)
    {
        using IDisposable disposable = await Lock.AcquireAsync(cancellationToken).ConfigureAwait(false);
        using DeviceSession session = await OpenSessionAsync(cancellationToken).ConfigureAwait(false);
        EntryStore store = await OpenIndexTableAsync(session, false).ConfigureAwait(false);
        // Like the certificate query, this passes a freshly built filter.
        IReadOnlyList<ShiftReportEntry> entries = await store.FindLatestIdentitiesAsync(new IdentityRecordFilter(), cancellationToken).ConfigureAwait(false);
        // The entries are cast to IReadOnlyCollection and converted with the same Memory cast and
        // Serializer as certificates.
        return await RecordAsyncExtensions.IdentityRecordListAsync((IReadOnlyCollection<ShiftReportEntry>)entries, (CertificateMemory)Memory, Serializer, cancellationToken).ConfigureAwait(false);
    }

    public async Task<IReadOnlyList<RegistrationRecordExchange>> GetAllRegistrationsAsync(CancellationToken cancellationToken)
    {
        using IDisposable disposable = await Lock.AcquireAsync(cancellationToken).ConfigureAwait(false);
        using DeviceSession session = await OpenSessionAsync(cancellationToken).ConfigureAwait(false);
        EntryStore store = await OpenIndexTableAsync(session, false).ConfigureAwait(false);
        // Unlike the other two queries, this one takes no filter object.
        IReadOnlyList<RegistrationBase> entries = await store.FindLatestFailedRegistrationsAsync(cancellationToken).ConfigureAwait(false);
        // The entries are passed without a cast.
        return await RecordAsyncExtensions.RegistrationRecordExchangeListAsync(entries, (CertificateMemory)Memory, Serializer, cancellationToken).ConfigureAwait(false);
    }
}
