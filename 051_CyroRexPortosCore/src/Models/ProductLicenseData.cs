/*
 * Mutable bag of license fields that ProductLicenseBuilder fills and passes to ProductLicense.
 */
using System;
using System.Collections.Generic;

namespace CyroRex.Portos.Core.Models
{
    internal sealed class ProductLicenseData
    {
        public ProductLicenseData()
        {
            Features = new List<ProductLicenseFeature>();
            // Starts with the license default interval, so a builder that never calls
            // SetVerificationInterval still carries a value.
            VerificationInterval = ProductLicense.DefaultVerificationInterval;
        }

        public uint ShopId { get; set; }
        public List<ProductLicenseFeature> Features { get; }
        public DateTime ActivationTime { get; set; }
        public DateTime ExpirationTime { get; set; }
        public DateTime? VerificationTime { get; set; }
        public TimeSpan VerificationInterval { get; set; }
    }
}
