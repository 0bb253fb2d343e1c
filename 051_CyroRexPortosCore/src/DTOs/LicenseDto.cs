/*
 * Snapshots a product license for transfer, including its feature list and two values computed
 * against a clock when the DTO is created. Those values are not refreshed afterwards, so
 * RemainingDays and IsExpired describe the moment Create ran.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Data;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class LicenseDto : IDeepCloneable<LicenseDto>, IDeepCloneable
    {
        public uint ShopId { get; set; }

        public DateTime ActivationTime { get; set; }

        public DateTime ExpirationTime { get; set; }

        public DateTime? VerificationTime { get; set; }

        public TimeSpan VerificationInterval { get; set; }

        public List<LicenseFeatureDto> Features { get; set; }

        public int RemainingDays { get; set; }

        public bool IsExpired { get; set; }

        public static LicenseDto Create(ProductLicense license)
        {
            // Uses the current UTC time; the overload that takes now lets a caller fix the clock.
            return Create(license, DateTime.UtcNow);
        }

        public static LicenseDto Create(ProductLicense license, DateTime now)
        {
            if (license == null)
            {
                throw new System.ArgumentNullException(nameof(license));
            }
            // license.Features is enumerated directly, and each feature goes through
            // LicenseFeatureDto.Create, which throws on a null element.
            var features = license.Features
                .Select(LicenseFeatureDto.Create)
                .ToList();
            // RemainingDays receives now converted with ToUniversalTime, while IsExpired receives
            // now as passed. A now with Kind Local or Unspecified is therefore shifted for the
            // first call only.
            return new LicenseDto
            {
                ShopId = license.ShopId,
                ActivationTime = license.ActivationTime,
                ExpirationTime = license.ExpirationTime,
                VerificationTime = license.VerificationTime,
                VerificationInterval = license.VerificationInterval,
                Features = features,
                RemainingDays = license.GetRemainingDays(now.ToUniversalTime()),
                IsExpired = license.IsExpired(now),
            };
        }

        public LicenseDto DeepClone()
        {
            // A new list is made, but it holds the same LicenseFeatureDto instances as this
            // object.
            var features = Features?.ToList();
            return new LicenseDto
            {
                ShopId = ShopId,
                ActivationTime = ActivationTime,
                ExpirationTime = ExpirationTime,
                VerificationTime = VerificationTime,
                VerificationInterval = VerificationInterval,
                Features = features,
                RemainingDays = RemainingDays,
                IsExpired = IsExpired,
            };
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
