/*
 * Checks a licence before it is saved. The certificate id must be present and have at most six
 * digits. The activation date must not lie in the future. The id must match the one already
 * stored, unless no id is stored yet.
 */
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Licence.Exceptions;
using CyroRex.mPOS.Licence.Services;
using System;
using System.Threading.Tasks;

namespace CyroRex.mPOS.Licence.Validators
{
    internal sealed class LicenceValidator : ILicenceValidator
    {
        private readonly ICertificateIdProvider certificateIdProvider;

        public LicenceValidator(ICertificateIdProvider certificateIdProvider)
        {
            this.certificateIdProvider = certificateIdProvider
                ?? throw new ArgumentNullException(nameof(certificateIdProvider));
        }

        public async Task ValidateAsync(ProductLicence licence, System.Threading.CancellationToken cancellationToken)
        {
            if (licence == null) throw new ArgumentNullException(nameof(licence));

            // Zero means the licence carries no certificate id.
            if (licence.CertificateId == 0)
                throw new LicenceInvalidException(licence, Resources.InvalidLicenceId);

            // Ids above 999999 would not fit the six-digit certificate slot of the request code.
            if (licence.CertificateId > 999999)
                throw new LicenceInvalidException(licence, Resources.CertificateIdOutOfRange);

            // Compared with local time; an activation date in the future means the host clock is
            // behind.
            if (licence.ActivationDate > DateTime.Now)
                throw new LicenceInvalidException(licence, Resources.InvalidHostDateTime);

            var currentCertId = await this.certificateIdProvider.GetCertificateIdAsync(cancellationToken);

            // A stored id of 0 means none is recorded yet, so any id passes.
            if (currentCertId != 0 && currentCertId != licence.CertificateId)
                throw new LicenceInvalidException(licence, Resources.LicenceCertIdMismatch);
        }
    }
}
