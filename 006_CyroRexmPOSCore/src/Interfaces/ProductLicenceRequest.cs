/*
 * Read-only form of a licence request: certificate ID, DKP and module name lists, and the maximum
 * device count. It is created either from the builder's mutable data or from another request, and
 * in both cases the lists are exposed as IReadOnlyList through ToReadOnlyCollection.
 */
using System;
using System.Collections.Generic;
using CyroRex.Collections.Extensions;

namespace CyroRex.mPOS.Core.Interfaces
{
    public sealed class ProductLicenceRequest
    {
        /// <summary>
        /// Internal, so only code in this assembly, such as ProductLicenceRequestBuilder.Build, can
        /// create a request from raw data.
        /// </summary>
        internal ProductLicenceRequest(ProductLicenceRequestData data)
        {
            if (data == null)
        {
                throw new ArgumentNullException(nameof(data));
        }

            this.CertificateId = data.CertificateId;
            this.DKPs = data.DKPs.ToReadOnlyCollection();
            this.Modules = data.Modules.ToReadOnlyCollection();
            this.MaxDevicesCount = data.MaxDevicesCount;
        }

        /// <summary>
        /// Public way to derive a request from an existing one; null throws ArgumentNullException.
        /// </summary>
        public ProductLicenceRequest(ProductLicenceRequest licence)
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

        public uint CertificateId { get; }
        public IReadOnlyList<string> DKPs { get; }
        public IReadOnlyList<string> Modules { get; }
        public byte MaxDevicesCount { get; }
    }
}
