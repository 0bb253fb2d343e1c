/*
 * Record-level store for certificates. It finds records by a CertificateRecordFilter, returning
 * either all matches or the latest ones, and raises CertificateInserted with a CertificateRecord.
 * ICertificateManager offers the same lookups over Certificate objects.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Data.Records;

namespace WellaLio.Core.Services
{
    public interface ICertificateRecordRepository
    {
        event EventHandler<CertificateRecord> CertificateInserted;

        Task<IReadOnlyList<CertificateRecord>> FindCertificatesAsync(CertificateRecordFilter query, CancellationToken cancellationToken);

        Task<IReadOnlyList<CertificateRecord>> FindLatestCertificatesAsync(CertificateRecordFilter filter, CancellationToken cancellationToken);

        // Do NOT use, for internal repository purposes only.
        // Use ICertificateManager.AddCertificateAsync() instead.
        Task InsertAsync(CertificateRecord record, CancellationToken cancellationToken);
    }
}
