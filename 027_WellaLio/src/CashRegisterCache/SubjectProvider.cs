/*
 * Builds Subject values by pairing each cash register's latest certificate with its latest
 * identity. Both methods query the certificate manager first and only then query identities.
 * GetAllAsync joins the two bulk results on the cash register code. GetAsync looks up one code,
 * rejects a missing or expired certificate, and only then fetches the identity. The three injected
 * services are held read-only and do not change after construction.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Collections.Generic;
using WellaLio;
using WellaLio.Core.Services;
using WellaLio.Core.Exceptions;
using WellaLio.Core.Data.Queries;

namespace CashRegisterCache
{
    internal sealed class SubjectProvider : ISubjectProvider
    {
        private readonly IDateTimeProvider dateTimeProvider;
        private readonly IIdentityManager identityManager;
        private readonly ICertificateManager certificateManager;

        /// <summary>
        /// Each dependency is checked for null once here, so the methods can use them without
        /// further checks.
        /// </summary>
        public SubjectProvider(IDateTimeProvider dateTimeProvider, IIdentityManager identityManager, ICertificateManager certificateManager)
        {
            this.dateTimeProvider = dateTimeProvider ?? throw new ArgumentNullException(nameof(dateTimeProvider));
            this.identityManager = identityManager ?? throw new ArgumentNullException(nameof(identityManager));
            this.certificateManager = certificateManager ?? throw new ArgumentNullException(nameof(certificateManager));
        }

        private IDateTimeProvider DateTimeProvider => this.dateTimeProvider;
        private IIdentityManager IdentityManager => this.identityManager;
        private ICertificateManager CertificateManager => this.certificateManager;

        public async Task<IReadOnlyCollection<Subject>> GetAllAsync(CancellationToken cancellationToken)
        {
            var certificateFilter = new CertificateFilter();
            var certificates = await this.CertificateManager.FindLatestCertificatesAsync(certificateFilter, cancellationToken).ConfigureAwait(false);

            var subjects = new List<Subject>();

            // With no certificates the join could not produce anything, so the identity query is
            // skipped and an empty collection is returned.
            if (certificates.Count > 0)
            {
                var identities = await this.IdentityManager.FindLatestIdentitiesAsync(cancellationToken).ConfigureAwait(false);

                // This is an inner join on the cash register code. Identities without a matching
                // certificate are dropped, as are certificates without an identity. A code that
                // appears more than once on either side yields one Subject per matching pair.
                subjects = identities.Join(certificates, s => s.OrganizationUnit.CashRegisterCode, s => s.CashRegisterCode, (s, t) => new Subject(s, t)).ToList();
            }

            return subjects.ToReadOnlyCollection();
        }

        public async Task<Subject> GetAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            if (cashRegisterCode is null)
            {
                throw new ArgumentNullException(nameof(cashRegisterCode));
            }

            var certificate = await this.CertificateManager.FindLatestCertificateAsync(cashRegisterCode, cancellationToken).ConfigureAwait(false);
            if (certificate == null) { throw CertificateNotFoundException.Create((string)cashRegisterCode); }

            var now = await this.DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);
            // Expiry is judged against the time from the injected provider rather than the system
            // clock, and it is checked before the identity is fetched.
            if (certificate.IsExpired(now)) { throw CertificateExpiredException.Create(certificate.CashRegisterCode); }

            var identity = await this.IdentityManager.GetLatestIdentityAsync(cashRegisterCode, cancellationToken).ConfigureAwait(false);

            return new Subject(identity, certificate);
        }
    }
}
