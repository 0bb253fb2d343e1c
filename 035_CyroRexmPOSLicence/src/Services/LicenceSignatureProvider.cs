/*
 * Turns a licence or a licence request into one signature string. Both are first copied into the
 * same neutral request shape, so each gives the same signature for the same certificate id, DKPs,
 * modules and device count.
 */
using CyroRex.Collections.Extensions;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Licence.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace CyroRex.mPOS.Licence.Services
{
    /// <summary>
    /// Shared input shape, so both overloads of CreateSignature hash the same fields.
    /// </summary>
    internal class CreateLicenceSignatureRequest
    {
        public CreateLicenceSignatureRequest(ProductLicenceRequest licence)
        {
            if (licence == null)
            {
                throw new ArgumentNullException(nameof(licence));
            }

            this.CertificateId = licence.CertificateId;
            // The DKP and module lists are read from the source when the request is created.
            this.DKPs = licence.DKPs.ToReadOnlyCollection();
            this.Modules = licence.Modules.ToReadOnlyCollection();
            this.MaxDevicesCount = licence.MaxDevicesCount;
        }

        public CreateLicenceSignatureRequest(ProductLicence licence)
        {
            if (licence == null)
            {
                throw new ArgumentNullException(nameof(licence));
            }

            this.CertificateId = licence.CertificateId;
            this.DKPs = licence.DKPs.ToReadOnlyCollection();
            this.Modules = licence.Modules.ToReadOnlyCollection();
            this.MaxDevicesCount = licence.MaxDevicesCount;
        }

        public UInt32 CertificateId { get; }

        public IReadOnlyList<String> DKPs { get; }

        public IReadOnlyList<String> Modules { get; }

        public Byte MaxDevicesCount { get; }
    }

    internal sealed class LicenceSignatureProvider : ILicenceSignatureProvider
    {
        public String CreateSignature(ProductLicence licence)
        {
            var request = new CreateLicenceSignatureRequest(licence);

            return this.CreateSignature(request);
        }

        public String CreateSignature(ProductLicenceRequest licence)
        {
            var request = new CreateLicenceSignatureRequest(licence);

            return this.CreateSignature(request);
        }

        /// <summary>
        /// Joins the fields with no separators and hashes the result with SHA-512.
        /// </summary>
        public String CreateSignature(CreateLicenceSignatureRequest request)
        {
            if (request == null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            var sb = new StringBuilder();
            // Sorting makes the signature independent of the order in which DKPs and modules
            // arrive.
            var sortedDkpKeys = request.DKPs.OrderBy(i => i);
            var sortedModules = request.Modules.OrderBy(i => i);

            // The certificate id is written without padding, unlike the six-digit form in the
            // request code.
            var certIdPart = request.CertificateId.ToString();
            var dkpKeysPart = String.Join(String.Empty, sortedDkpKeys);
            var modulesPart = String.Join(String.Empty, sortedModules);
            var maxDevicesCount = request.MaxDevicesCount.ToString();

            sb.Append(certIdPart);
            sb.Append(dkpKeysPart);
            sb.Append(modulesPart);
            sb.Append(maxDevicesCount);

            // Example: certificate 42, DKPs ["b","a"], modules ["m"] and device count 3 give the
            // text "42abm3", which is then hashed.
            return sb.ToString().Hash();
        }
    }
}
