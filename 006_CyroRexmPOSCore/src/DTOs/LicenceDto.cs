/*
 * Builds a transportable snapshot of a ProductLicence, with expiry judged at a chosen moment, and
 * can deep-clone itself. Create copies the certificate, the dates, the device limit and the
 * remaining days, converts the DKPs and modules into new lists, and stores the result of IsExpired
 * for the reference time. DeepClone copies the two lists into new lists and keeps the stored
 * expiry flag instead of recomputing it. Nothing converts back to the model.
 */
using CyroRex.Data;
using CyroRex.mPOS.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.mPOS.Core.DTOs
{
    public class LicenceDto : IDeepCloneable<LicenceDto>
    {
        public uint CertificateId { get; set; }
        public DateTime ActivationDate { get; set; }
        public DateTime ExpirationDate { get; set; }
        public List<string> DKPs { get; set; }
        public List<string> Modules { get; set; }
        public byte MaxDevicesCount { get; set; }
        public int RemainingDays { get; set; }
        public bool IsExpired { get; set; }

        /// <summary>
        /// The current UTC time is the reference for IsExpired; the other overload lets a caller
        /// choose that time.
        /// </summary>
        public static LicenceDto Create(ProductLicence licence)
        {
            return Create(licence, DateTime.UtcNow);
        }

        public static LicenceDto Create(ProductLicence licence, DateTime now)
        {
            if (licence == null) throw new ArgumentNullException(nameof(licence));

            var dkps = licence.DKPs?.ToList();
            var modules = licence.Modules?.ToList();
            
            // Only IsExpired depends on now. RemainingDays is taken from the licence as it stands,
            // so the two values can reflect different reference times.
            var dto = new LicenceDto
            {
                CertificateId = licence.CertificateId,
                ActivationDate = licence.ActivationDate,
                ExpirationDate = licence.ExpirationDate,
                DKPs = dkps,
                Modules = modules,
                MaxDevicesCount = licence.MaxDevicesCount,
                RemainingDays = licence.RemainingDays,
                IsExpired = licence.IsExpired(now),
            };

            return dto;
        }

        public LicenceDto DeepClone()
        {
            var dkps = this.DKPs?.ToList();
            var modules = this.Modules?.ToList();

            var dto = new LicenceDto
            {
                CertificateId = this.CertificateId,
                ActivationDate = this.ActivationDate,
                ExpirationDate = this.ExpirationDate,
                DKPs = dkps,
                Modules = modules,
                MaxDevicesCount = this.MaxDevicesCount,
                RemainingDays = this.RemainingDays,
                IsExpired = this.IsExpired,
            };

            return dto;
        }

        object IDeepCloneable.DeepClone()
        {
            return DeepClone();
        }
    }
}
