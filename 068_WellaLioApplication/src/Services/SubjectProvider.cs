/*
 * Pairs identities with certificates for cash registers to build Subject values, either for all
 * registers or for one. The single-register lookup checks the latest certificate for existence and
 * expiry before it fetches the identity. Listing all subjects fetches the latest certificates
 * first. It asks for identities only when at least one certificate came back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Extensions;
using WellaLio.Core.Services;

namespace WellaLio.Application.Services
{
    internal sealed class SubjectProvider : ISubjectProvider
    {
        public SubjectProvider(IDateTimeProvider dateTimeProvider, IIdentityManager identityManager, ICertificateManager certificateManager)
        {
            this.DateTimeProvider = dateTimeProvider ?? throw new ArgumentNullException(nameof(dateTimeProvider));
            this.IdentityManager = identityManager ?? throw new ArgumentNullException(nameof(identityManager));
            this.CertificateManager = certificateManager ?? throw new ArgumentNullException(nameof(certificateManager));
        }

        private IDateTimeProvider DateTimeProvider { get; }

        private IIdentityManager IdentityManager { get; }

        private ICertificateManager CertificateManager { get; }


        /// <summary>
        /// Returns an empty collection when no certificates are found, and skips the identity query
        /// in that case.
        /// </summary>
        public async Task<IReadOnlyCollection<Subject>> GetAllAsync(CancellationToken cancellationToken)
        {
            // The current time comes from the injected provider, not the system clock.
            var now = await this.DateTimeProvider
                .GetNowAsync(cancellationToken)
                .ConfigureAwait(false);

            var certificateFilter = new CertificateFilter();
            var certificates = await this.CertificateManager
                .FindLatestCertificatesAsync(certificateFilter, cancellationToken)
                .ConfigureAwait(false);

            var validCertificates = certificates.Where(c => c.IsValid(now)).ToArray();

            var subjects = new List<Subject>();
            if (certificates.Count > 0)
            {
                var identities = await this.IdentityManager.FindLatestIdentitiesAsync(cancellationToken)
                    .ConfigureAwait(false);

                // An inner join on cash register code builds one Subject per matching
                // identity/certificate pair; unmatched identities and certificates are dropped.
                // Example: identities for codes A and B with certificates for A and C yield one
                // Subject, for A.
                subjects = identities
                    .Join(
                        certificates,
                        i => i.OrganizationUnit.CashRegisterCode,
                        i => i.CashRegisterCode,
                        (i, c) => new Subject(i, c))
                    .ToList();
            }

            return subjects.ToReadOnlyCollection();
        }

        /// <summary>
        /// Checks run in order: null code throws ArgumentNullException, a missing certificate
        /// throws CertificateNotFoundException, and an expired one throws
        /// CertificateExpiredException. Only then is the identity fetched, so a failing certificate
        /// never triggers an identity lookup.
        /// </summary>
        public async Task<Subject> GetAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            if (cashRegisterCode == null)
            {
                throw new ArgumentNullException(nameof(cashRegisterCode));
            }

            var certificate = await this.CertificateManager
                .FindLatestCertificateAsync(cashRegisterCode, cancellationToken)
                .ConfigureAwait(false);

            if (certificate == null)
            {
                // The ORPCode is cast to string for the exception factory.
                throw Core.Exceptions.CertificateNotFoundException.Create((string)cashRegisterCode);
            }

            // Time is read after the certificate lookup, just before the expiry check that uses
            // it.
            var now = await this.DateTimeProvider
                .GetNowAsync(cancellationToken)
                .ConfigureAwait(false);

            if (certificate.IsExpired(now))
            {
                throw Core.Exceptions.CertificateExpiredException.Create(certificate.CashRegisterCode);
            }

            var identity = await this.IdentityManager
                .GetLatestIdentityAsync(cashRegisterCode, cancellationToken)
                .ConfigureAwait(false);

            // The identity returned by GetLatestIdentityAsync is passed to Subject without a null
            // check here.
            return new Subject(identity, certificate);
        }
    }
}
