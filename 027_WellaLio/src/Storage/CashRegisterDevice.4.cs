using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using App.Printing.Storage;
using App.ValidationRules;
using CollectionExtensions;
using WellaLio;
using Utilities;
using WellaLio.Core.Services;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Data.Records;
using IPrinterStatusProvider = Utilities.IPrinterStatusProvider;
using IRecordRepository = App.ValidationRules.IRecordRepository;

#nullable disable
namespace Storage;

internal abstract partial class CashRegisterDevice : IRecordRepository, IIdentityRecordStore, ICertificateStore, IConnectionProvider, IPrinterStatusProvider, IPrinterStatusRepository, IDisposable
{
    /// <summary>
    /// Reads the first identity entry from the session's index table and expands it into a full
    /// IdentityRecord using the certificate memory and serializer, returning null when the table
    /// holds none. It takes no lock of its own and cancels through the session's abort token rather
    /// than a caller token.
    /// </summary>
    private async Task<IdentityRecord> LoadIdentityRecord(DeviceSession session)
    {
        return (await session.IndexTable.FindFirstIdentityAsync(session.AbortToken).ConfigureAwait(false)) is { } record
            ? await RecordAsyncExtensions.IdentityRecordAsync(
                record,
                (CertificateMemory)this.Memory,
                this.Serializer,
                session.AbortToken).ConfigureAwait(false)
            : null;
    }

    public async Task<IReadOnlyList<IdentityRecord>> FindIdentities(
        IdentityRecordFilter filter,
        CancellationToken cancellationToken)
    {
        // The lock is taken before the session opens, and the nested usings dispose in reverse
        // order, so the session closes before the lock is released; the other public lookups here
        // follow the same order.
        using (await this.Lock.AcquireAsync(cancellationToken).ConfigureAwait(false))
        using (DeviceSession session = await this.OpenSessionAsync(cancellationToken).ConfigureAwait(false))
        {
            // The filtered index entries are cast to ShiftReportEntry and then converted into
            // IdentityRecord objects, so the result has one record per entry the filter matched.
            return await RecordAsyncExtensions.IdentityRecordListAsync(
                (IReadOnlyCollection<ShiftReportEntry>)
                   await (await this.OpenIndexTableAsync(session, false).ConfigureAwait(false)).FindIdentitiesAsync(filter, cancellationToken).ConfigureAwait(false),
                (CertificateMemory)this.Memory,
                this.Serializer,
                cancellationToken).ConfigureAwait(false);
        }
    }

    public async Task<ReceiptId> GetReceiptIdAsync(
        ORPCode orp, CancellationToken cancellationToken)
    {
        using (await this.Lock.AcquireAsync(cancellationToken).ConfigureAwait(false))
        using (DeviceSession session = await this.OpenSessionAsync(cancellationToken).ConfigureAwait(false))
        {
            // Returns the index table's last receipt id for this cash register code unchanged,
            // with no conversion step.
            return await (await this.OpenIndexTableAsync(session, false).ConfigureAwait(false))
               .FindLastReceiptIdAsync(orp, cancellationToken).ConfigureAwait(false);
        }
    }

    public async Task<CertificateRecord> FindCertificate(
        ORPCode orp, CancellationToken cancellationToken)
    {
        using (await this.Lock.AcquireAsync(cancellationToken).ConfigureAwait(false))
        using (DeviceSession session = await this.OpenSessionAsync(cancellationToken).ConfigureAwait(false))
        {
            // Filters the latest certificates by cash register code and expands only the first
            // match; when the filter matches nothing the method returns null instead of throwing.
            return (await (await this.OpenIndexTableAsync(session, false).ConfigureAwait(false)).FindLatestCertificatesAsync(new CertificateRecordFilter { CashRegisterCode = orp }, cancellationToken).ConfigureAwait(false)).FirstOrDefault() is
               { } certificate
                ? await RecordAsyncExtensions.CertificateRecordAsync(certificate, (CertificateMemory)this.Memory, this.Serializer, cancellationToken).ConfigureAwait(false)
                : null;
        }
    }
}
