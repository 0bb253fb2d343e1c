/*
 * Copies a licence request into settable lists and back, rebuilding the model through its builder
 * on the way back. The certificate id and device cap pass through unchanged, while the string
 * sequences become lists going in and arrays coming out.
 */
using CyroRex.mPOS.Core.Interfaces;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Portos.API.Core.DTOs
{
    public sealed class ProductLicenceRequestDto
    {
        public ProductLicenceRequestDto()
        {
        }

        public ProductLicenceRequestDto(ProductLicenceRequest request)
        {
            if (request is null)
            {
                throw new ArgumentNullException(nameof(request));
            }

            this.CertificateId = request.CertificateId;
            // ToList makes new lists, so later edits to these lists leave the source model
            // untouched; null sequences stay null.
            this.DKPs = request.DKPs?.ToList();
            this.Modules = request.Modules?.ToList();
            this.MaxDevicesCount = request.MaxDevicesCount;
        }

        public uint CertificateId { get; set; }
        public List<string> DKPs { get; set; }
        public List<string> Modules { get; set; }
        public byte MaxDevicesCount { get; set; }

        public ProductLicenceRequest ToModel()
        {
            // Null lists become empty arrays, so the builder never receives null.
            var dkps = this.DKPs?.ToArray() ?? Array.Empty<string>();
            var modules = this.Modules?.ToArray() ?? Array.Empty<string>();

            var request = new ProductLicenceRequestBuilder()
                .SetCertificateId(this.CertificateId)
                .AddDKP(dkps)
                .AddModule(modules)
                .SetMaxDevicesCount(this.MaxDevicesCount)
                .Build();

            return request;
        }
    }
}
