/*
 * Assembles a ProductLicense step by step by filling one mutable ProductLicenseData object. The
 * setters and the features builder all write into that object, and Build hands it to the
 * ProductLicense constructor. Each setter returns the builder itself, so calls can be chained.
 * Setters can be called in any order, and a later call overwrites an earlier one. Starting from an
 * existing license copies its values first, so chained calls then change only what they set.
 */
using System;

namespace CyroRex.Portos.Core.Models
{
    public sealed class ProductLicenseBuilder
    {
        /// <summary>
        /// Wraps the same Features list that data owns, so anything the configure callback adds or
        /// removes lands directly in the license data.
        /// </summary>
        private readonly ProductLicenseFeaturesBuilder featuresBuilder;
        private readonly ProductLicenseData data;

        public ProductLicenseBuilder()
        {
            data = new ProductLicenseData();
            // The data object must exist before this line, because the features builder is handed
            // its live list and not a copy.
            featuresBuilder = new ProductLicenseFeaturesBuilder(data.Features);
        }

        public ProductLicenseBuilder(ProductLicense license) : this()
        {
            if (license is null)
            {
                throw new ArgumentNullException(nameof(license));
            }

            data.ShopId = license.ShopId;
            // Features are appended to the empty list made by this() rather than replacing it, so
            // featuresBuilder keeps pointing at the list that is in use.
            data.Features.AddRange(license.Features);
            data.ActivationTime = license.ActivationTime;
            data.ExpirationTime = license.ExpirationTime;
            data.VerificationTime = license.VerificationTime;
            data.VerificationInterval = license.VerificationInterval;
        }

        public ProductLicenseBuilder SetShopId(uint shopId)
        {
            // Zero is refused as a shop id, so every other uint value is accepted.
            if (shopId == 0U)
            {
                throw new ArgumentOutOfRangeException(nameof(shopId));
            }

            data.ShopId = shopId;

            return this;
        }

        public ProductLicenseBuilder ConfigureFeatures(Action<ProductLicenseFeaturesBuilder> configure)
        {
            if (configure is null)
            {
                throw new ArgumentNullException(nameof(configure));
            }

            // The callback gets the shared features builder, and its changes persist across
            // repeated ConfigureFeatures calls instead of starting over.
            configure(featuresBuilder);

            return this;
        }

        /// <summary>
        /// Date and time when product has been activated by shop owner.
        /// </summary>
        public ProductLicenseBuilder SetActivationTime(DateTime activationTime)
        {
            // ToUniversalTime treats a DateTime of Unspecified kind as local time, so pass UTC or
            // Local values to avoid an unintended shift.
            data.ActivationTime = activationTime.ToUniversalTime();

            return this;
        }

        /// <summary>
        /// Set, when your license will expire.
        /// </summary>
        public ProductLicenseBuilder SetExpirationTime(DateTime expirationTime)
        {
            data.ExpirationTime = expirationTime.ToUniversalTime();

            return this;
        }

        /// <summary>
        /// Background product license verification interval.
        /// </summary>
        /// <exception cref="ArgumentOutOfRangeException"></exception>
        public ProductLicenseBuilder SetVerificationInterval(TimeSpan verificationInterval)
        {
            // Only negative spans are refused; TimeSpan.Zero is accepted.
            if (verificationInterval.Ticks < 0L)
            {
                throw new ArgumentOutOfRangeException(nameof(verificationInterval));
            }

            data.VerificationInterval = verificationInterval;

            return this;
        }

        /// <summary>
        /// Optional time of last successful background license verification.
        /// </summary>
        public ProductLicenseBuilder SetVerificationTime(DateTime? verificationDate)
        {
            // Null clears the stored time, and a value is converted to UTC just like the other
            // timestamps.
            data.VerificationTime = verificationDate?.ToUniversalTime();
            return this;
        }

        /// <summary>
        /// Set, when your license will expire. Sugar syntax for chainning configurational calls.
        /// </summary>
        public ProductLicenseBuilder Extend(DateTime expirationDate) => Extend(DateTime.UtcNow, expirationDate);

        /// <summary>
        /// Set, when your license will expire.
        /// </summary>
        public ProductLicenseBuilder Extend(DateTime activationDate, DateTime expirationDate)
        {
            // Sets both ends together. The one-argument overload supplies the current UTC time as
            // the activation date, so activation restarts now.
            data.ActivationTime = activationDate.ToUniversalTime();
            data.ExpirationTime = expirationDate.ToUniversalTime();
            return this;
        }

        /// <summary>
        /// Builds product license.
        /// </summary>
        public ProductLicense Build()
        {
            // No validation happens here; whatever the builder has accumulated, including
            // defaults, is passed to ProductLicense as is.
            return new ProductLicense(data);
        }
    }
}
