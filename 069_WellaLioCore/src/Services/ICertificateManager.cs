/*
 * Certificate lookup and storage. Latest certificates are found either by a CertificateFilter,
 * which returns a list, or by a single cash register code, which returns one item. Each lookup
 * comes in a Certificate form and a CertificateInfo form, and the FindLatestValid variants narrow
 * the search to valid certificates.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;

namespace WellaLio.Core.Services
{
    public interface ICertificateManager
    {
        Task<IReadOnlyList<Certificate>> FindLatestCertificatesAsync(CertificateFilter filter, CancellationToken cancellationToken);

        Task<IReadOnlyList<CertificateInfo>> FindLatestCertificateInfoAsync(CertificateFilter filter, CancellationToken cancellationToken);

        Task<Certificate> FindLatestCertificateAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken);

        Task<CertificateInfo> FindLatestCertificateInfoAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken);

        Task<Certificate> FindLatestValidCertificateAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken);

        Task<CertificateInfo> FindLatestValidCertificateInfoAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken);

        /// <summary>
        /// Returns the CertificateInfo of the added certificate. The record repository directs
        /// callers here instead of to its own InsertAsync.
        /// </summary>
        Task<CertificateInfo> AddCertificateAsync(Certificate certificate, CancellationToken cancellationToken);
    }
}
