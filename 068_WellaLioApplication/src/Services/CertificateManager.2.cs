/*
 * Reads and stores cash register certificates through a certificate record repository, using the
 * injected clock for every expiry check and timestamp. FindAllCertificatesAsync is the single
 * query path. The per-code finders build a filter, call it and take the first certificate, then
 * optionally test expiry against the current time or wrap the result in CertificateInfo with that
 * time. AddCertificateAsync rejects an expired certificate before inserting a record stamped with
 * the same time it returns.
 */
#region Imports

using JetBrains.Annotations;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Data.Records;
using WellaLio.Core.Exceptions;
using WellaLio.Core.Extensions;
using WellaLio.Core.Services;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

#endregion

namespace WellaLio.Application.Services
{
    internal sealed class CertificateManager : ICertificateManager
    {
        public CertificateManager(
            IDateTimeProvider dateTimeProvider,
            ICertificateRecordRepository repository)
        {
            this.DateTimeProvider = dateTimeProvider ?? throw new ArgumentNullException(nameof(dateTimeProvider));
            this.Repository = repository ?? throw new ArgumentNullException(nameof(repository));
        }

        [NotNull]
        private IDateTimeProvider DateTimeProvider { get; }

        [NotNull]
        private ICertificateRecordRepository Repository { get; }

        public async Task<IReadOnlyList<Certificate>> FindAllCertificatesAsync(CertificateFilter filter, CancellationToken cancellationToken)
        {
            if (filter is null)
            {
                throw new ArgumentNullException(nameof(filter));
            }

            // Only the cash register code is carried over to the repository filter.
            var recordFilter = new CertificateRecordFilter()
            {
                CashRegisterCode = filter.CashRegisterCode,
            };
            // The repository's latest records are unwrapped to their certificates; no records
            // gives an empty list.
            var certificateRecords = await this.Repository.FindLatestCertificatesAsync(recordFilter, cancellationToken).ConfigureAwait(false);
            var certificates = certificateRecords
                .Select((i) => i.Certificate)
                .ToReadOnlyCollection();
            return certificates;
        }

        public async Task<IReadOnlyList<CertificateInfo>> FindAllCertificateInfoAsync(CertificateFilter filter, CancellationToken cancellationToken)
        {
            // The clock is read before the query, so a null filter still throws
            // ArgumentNullException, but from FindAllCertificatesAsync after GetNowAsync has run;
            // every info in the result shares this one time.
            var now = await this.DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);
            var certificates = await this.FindAllCertificatesAsync(filter, cancellationToken).ConfigureAwait(false);
            var result = certificates
                .Select((certificate) => new CertificateInfo(certificate, now))
                .ToReadOnlyCollection();
            return result;
        }

        public async Task<Certificate> FindCertificateAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            if (cashRegisterCode == null)
            {
                throw new ArgumentNullException(nameof(cashRegisterCode));
            }

            var filter = new CertificateFilter()
            {
                CashRegisterCode = cashRegisterCode,
            };

            var certificates = await this.FindAllCertificatesAsync(filter, cancellationToken).ConfigureAwait(false);
            // Null when the repository returns nothing for the code; if several certificates come
            // back, the first in repository order is used.
            var result = certificates.FirstOrDefault();
            return result;
        }

        [ItemCanBeNull]
        public async Task<CertificateInfo> FindCertificateInfoAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            var certificate = await this.FindCertificateAsync(cashRegisterCode, cancellationToken).ConfigureAwait(false);
            // A missing certificate yields null without reading the clock.
            if (certificate != null)
            {
                var now = await this.DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);
                var result = new CertificateInfo(certificate, now);
                return result;
            }

            return null;
        }

        [ItemCanBeNull]
        public async Task<Certificate> FindValidCertificateAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            var certificate = await this.FindCertificateAsync(cashRegisterCode, cancellationToken).ConfigureAwait(false);
            if (certificate != null)
            {
                var now = await this.DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);
                // An expired certificate gives the same null result as a missing one, so callers
                // cannot tell the two apart.
                if (!certificate.IsExpired(now))
                {
                    return certificate;
                }
            }

            return null;
        }

        [ItemCanBeNull]
        public async Task<CertificateInfo> FindValidCertificateInfoAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            var certificate = await this.FindCertificateAsync(cashRegisterCode, cancellationToken).ConfigureAwait(false);
            if (certificate != null)
            {
                var now = await this.DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);
                // Expiry is tested against the same time that is stored in the returned info.
                if (!certificate.IsExpired(now))
                {
                    var result = new CertificateInfo(certificate, now);
                    return result;
                }
            }

            return null;
        }

        public async Task<CertificateInfo> AddCertificateAsync(Certificate certificate, CancellationToken cancellationToken)
        {
            if (certificate is null)
            {
                throw new ArgumentNullException(nameof(certificate));
            }

            var now = await this.DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);
            // Expiry is checked with the same time that stamps the record, so a certificate is
            // never stored already expired at its own record time.
            if (certificate.IsExpired(now))
            {
                throw new CertificateExpiredException("Certifikát nie je platný.", certificate.CashRegisterCode);
            }

            var record = new CertificateRecord(now, certificate);
            // Cancellation is checked once more after the clock call, so a cancelled request does
            // not reach the insert.
            cancellationToken.ThrowIfCancellationRequested();

            await this.Repository.InsertAsync(record, cancellationToken).ConfigureAwait(false);
            // The returned info uses the record's time, not a fresh clock read.
            return new CertificateInfo(certificate, now);
        }
    }
}
