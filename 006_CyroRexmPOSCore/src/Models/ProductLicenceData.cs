/*
 * Internal mutable holder that the builder fills. The DKP and module lists are created in the
 * constructor and have no setters, so they are never null and are filled by appending.
 */
namespace CyroRex.mPOS.Core.Models
{
    using System;
    using System.Collections.Generic;

    sealed class ProductLicenceData
    {
        public ProductLicenceData()
        {
            DKPs = new List<string>();
            Modules = new List<string>();
        }

        public uint CertificateId { get; set; }
        public List<string> DKPs { get; }
        public List<string> Modules { get; }
        public DateTime ActivationDate { get; set; }
        public DateTime ExpirationDate { get; set; }
        public byte MaxDevicesCount { get; set; }
    }
}
