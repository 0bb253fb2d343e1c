/*
 * Builds the Subject for a cash register by loading its identity and certificate, refusing one
 * that is missing or expired at the provider's current time.
 */
namespace WellaLio.Application.Services
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;
    using WellaLio.Core.Data;
    using WellaLio.Core.Exceptions;
    using WellaLio.Core.Services;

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

        public async Task<Subject> GetAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            if (cashRegisterCode == null)
            {
                throw new ArgumentNullException(nameof(cashRegisterCode));
            }

            // The three lookups run one after another before any check, so an identity failure
            // surfaces before a certificate problem is reported.
            var identity = await this.IdentityManager.GetIdentityAsync(cashRegisterCode, cancellationToken).ConfigureAwait(false);
            var certificate = await this.CertificateManager.FindCertificateAsync(cashRegisterCode, cancellationToken).ConfigureAwait(false);
            var now = await this.DateTimeProvider.GetNowAsync(cancellationToken).ConfigureAwait(false);

            // A missing certificate is reported with the requested code.
            if (certificate == null)
            {
                throw CertificateNotFoundException.Create(cashRegisterCode);
            }
            else if (certificate.IsExpired(now))
            {
                // The expiry error names the certificate's own cash register code, not the
                // requested one.
                throw CertificateExpiredException.Create(certificate.CashRegisterCode);
            }

            return new Subject(identity, certificate);
        }
    }
}
