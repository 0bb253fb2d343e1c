/*
 * Immutable licence value, built either from a ProductLicenceData filled by ProductLicenceBuilder
 * or by copying another licence. The copy converts its dates to UTC.
 */
namespace CyroRex.mPOS.Core.Models
{
    using System;
    using System.Collections.Generic;
    using CyroRex.Collections.Extensions;

    public sealed class ProductLicence
    {
        private static ProductLicence CreateDefault()
        {
            return new ProductLicenceBuilder()
                .SetCertificateId(0)
                .SetMaxDevicesCount(0)
                .SetActivationDate(DateTime.MinValue)
                .SetExpirationDate(DateTime.MinValue)
                .Build();
        }

        /// <summary>
        /// Zero certificate and device count with DateTime.MinValue dates, so it is expired and has
        /// zero remaining days.
        /// </summary>
        public static ProductLicence Defult { get; } = CreateDefault();

        internal ProductLicence(ProductLicenceData data)
        {
            if (data == null)
                throw new ArgumentNullException(nameof(data));

            CertificateId = data.CertificateId;
            DKPs = data.DKPs.ToReadOnlyCollection();
            Modules = data.Modules.ToReadOnlyCollection();
            ActivationDate = data.ActivationDate;
            ExpirationDate = data.ExpirationDate;
            MaxDevicesCount = data.MaxDevicesCount;
        }

        public ProductLicence(ProductLicence licence)
        {
            if (licence == null)
                throw new ArgumentNullException(nameof(licence));

            CertificateId = licence.CertificateId;
            DKPs = licence.DKPs.ToReadOnlyCollection();
            Modules = licence.Modules.ToReadOnlyCollection();
            // ToUniversalTime leaves Utc values unchanged and shifts Local or Unspecified ones
            // from local time.
            ActivationDate = licence.ActivationDate.ToUniversalTime();
            ExpirationDate = licence.ExpirationDate.ToUniversalTime();
            MaxDevicesCount = licence.MaxDevicesCount;
        }

        public uint CertificateId { get; }
        public IReadOnlyList<string> DKPs { get; }
        public IReadOnlyList<string> Modules { get; }
        public DateTime ActivationDate { get; }
        public DateTime ExpirationDate { get; }
        public byte MaxDevicesCount { get; }

        public bool IsExpired() => IsExpired(DateTime.UtcNow);

        /// <summary>
        /// DateTime comparison ignores Kind, so ExpirationDate is compared by its stored ticks; a
        /// moment equal to it is not yet expired.
        /// </summary>
        public bool IsExpired(DateTime now) => now.ToUniversalTime() > ExpirationDate;

        public int RemainingDays
        {
            get
            {
                // Example: an expiry 10 days and 6 hours after today's midnight gives Days 10; a
                // past expiry gives a negative count, which is clamped to 0.
                var days = (ExpirationDate.ToUniversalTime() - DateTime.Today.ToUniversalTime()).Days;
                return Math.Max(days, 0);
            }
        }
    }
}
