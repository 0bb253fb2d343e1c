/*
 * Mutable holder that the builder fills before a ProductLicenceRequest is made; the lists are
 * created here and are get-only, so callers add to them instead of replacing them.
 */
using System.Collections.Generic;

namespace CyroRex.mPOS.Core.Interfaces
{
    internal sealed class ProductLicenceRequestData
    {
        public ProductLicenceRequestData()
        {
            this.DKPs = new List<string>();
            this.Modules = new List<string>();
        }

        public uint CertificateId { get; set; }
        public List<string> DKPs { get; }
        public List<string> Modules { get; }
        public byte MaxDevicesCount { get; set; }
    }
}
