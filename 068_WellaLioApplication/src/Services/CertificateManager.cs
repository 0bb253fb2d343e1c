/*
 * Reads cash register certificates from a certificate record repository and stores new ones,
 * taking the current time from IDateTimeProvider. Every lookup goes through
 * FindLatestCertificatesAsync. The single-code variants take the first result, the Info variants
 * wrap each certificate with the current time, and the Valid variants return null when the
 * certificate has expired. AddCertificateAsync rejects a certificate that has already expired,
 * inserts a record stamped with the current time, and then raises CertificateAdded. Every
 * single-code lookup returns null when nothing matches and does not throw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Records;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Exceptions;
using WellaLio.Core.Extensions;
using WellaLio.Core.Services;

namespace WellaLio.Application.Services
{
    internal sealed class CertificateManager : ICertificateManager
    {
        #region Constructors

        public CertificateManager(IDateTimeProvider dateTimeProvider, ICertificateRecordRepository repository)
        {
            DateTimeProvider = dateTimeProvider ?? throw new ArgumentNullException(nameof(dateTimeProvider));
            Repository = repository ?? throw new ArgumentNullException(nameof(repository));
        }

        #endregion

        #region Properties

        private IDateTimeProvider DateTimeProvider { get; }

        private ICertificateRecordRepository Repository { get; }

        #endregion

        #region ICertificateManager Members

        public async Task<IReadOnlyList<Certificate>> FindLatestCertificatesAsync(CertificateFilter filter, CancellationToken cancellationToken)
        {
            if (filter == null)
                throw new ArgumentNullException(nameof(filter));

            // Only the cash register code is passed on to the repository filter.
            var repositoryFilter = new CertificateRecordFilter()
            {
                CashRegisterCode = filter.CashRegisterCode
            };

            IReadOnlyCollection<CertificateRecord> records = await Repository.FindLatestCertificatesAsync(repositoryFilter, cancellationToken).ConfigureAwait(false);

            // Results keep the order the repository returns them in.
            return records.Select(i => i.Certificate).ToReadOnlyCollection();
        }

        public async Task<IReadOnlyList<CertificateInfo>> FindLatestCertificateInfoAsync(CertificateFilter filter, CancellationToken cancellationToken)
        {
            // The time is read once, before the query, so every returned CertificateInfo is built
            // with the same instant.
            DateTimeOffset now = await DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);

            IReadOnlyList<Certificate> certificates = await FindLatestCertificatesAsync(filter, cancellationToken).ConfigureAwait(false);

            return certificates.Select(certificate => new CertificateInfo(certificate, now)).ToReadOnlyCollection();
        }

        public async Task<Certificate> FindLatestCertificateAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            if (cashRegisterCode == null)
                throw new ArgumentNullException(nameof(cashRegisterCode));

            var filter = new CertificateFilter()
            {
                CashRegisterCode = cashRegisterCode
            };

            // Returns null when no record matches. If the repository returns several records, the
            // first one is taken.
            return (await FindLatestCertificatesAsync(filter, cancellationToken).ConfigureAwait(false)).FirstOrDefault();
        }

        public async Task<CertificateInfo> FindLatestCertificateInfoAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            Certificate certificate = await FindLatestCertificateAsync(cashRegisterCode, cancellationToken).ConfigureAwait(false);

            // Returns null when there is no certificate, unlike
            // IdentityManager.GetLatestIdentityAsync, which throws.
            if (certificate != null)
            {
                DateTimeOffset now = await DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);

                return new CertificateInfo(certificate, now);
            }
            else
            {
                return null;
            }
        }

        public async Task<Certificate> FindLatestValidCertificateAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            Certificate certificate = await FindLatestCertificateAsync(cashRegisterCode, cancellationToken).ConfigureAwait(false);

            if (certificate != null)
            {
                DateTimeOffset now = await DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);

                // An expired certificate also yields null, so callers get the same result for
                // "none stored" and "stored but expired".
                if (!certificate.IsExpired(now))
                    return certificate;
            }

            return null;
        }

        public async Task<CertificateInfo> FindLatestValidCertificateInfoAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            Certificate certificate = await FindLatestCertificateAsync(cashRegisterCode, cancellationToken).ConfigureAwait(false);

            if (certificate != null)
            {
                DateTimeOffset now = await DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);

                // Validity is checked against the same now that is put into the returned
                // CertificateInfo.
                if (!certificate.IsExpired(now))
                    return new CertificateInfo(certificate, now);
            }

            return null;
        }

        /// <summary>
        /// Raised synchronously, only after the repository insert has completed.
        /// </summary>
        public event EventHandler<CertificateAddedEventArgs> CertificateAdded;

        public async Task<CertificateInfo> AddCertificateAsync(Certificate certificate, CancellationToken cancellationToken)
        {
            if (certificate == null)
                throw new ArgumentNullException(nameof(certificate));

            DateTimeOffset now = await DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);

            // The expiry check and the record timestamp use the same now value.
            if (certificate.IsExpired(now))
                throw new CertificateExpiredException("Certifikát nie je platný.", certificate.CashRegisterCode);

            var record = new CertificateRecord(now, certificate);
                
            // This is the last cancellation check before the insert. Once the insert has
            // completed, the event is raised even if cancellation is requested later.
            cancellationToken.ThrowIfCancellationRequested();

            await Repository.InsertAsync(record, cancellationToken).ConfigureAwait(false);

            // An exception from a handler reaches the caller even though the record has already
            // been stored.
            CertificateAdded?.Invoke(this, new CertificateAddedEventArgs(certificate));

            return new CertificateInfo(certificate, now);
        }

        #endregion
    }
}
