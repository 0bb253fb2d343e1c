using System;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Representation of the product's licence, tied to the further details.
    /// </summary>
    public sealed class ProductLicense : IEquatable<ProductLicense>
    {
        /// <summary>
        /// Lower bound for the verification interval. The code shown here does not enforce it, so
        /// it applies where intervals are set.
        /// </summary>
        public static readonly TimeSpan MinVerificationInterval = TimeSpan.FromHours(24);
        /// <summary>
        /// Same value as MinVerificationInterval, so a license using the default interval must be
        /// verified every 24 hours.
        /// </summary>
        internal static readonly TimeSpan DefaultVerificationInterval = MinVerificationInterval;
        /// <summary>
        /// Spans the whole DateTime range, so DateTime.MinValue plus this interval lands exactly on
        /// DateTime.MaxValue.
        /// </summary>
        internal static readonly TimeSpan MaxVerificationInterval = DateTime.MaxValue - DateTime.MinValue;

        /// <summary>Gets the sigleton instance of the default Portos licensing information.</summary>
        /// <value>The default license instance.</value>
        public static ProductLicense Default { get; } = new ProductLicense();

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductLicense"/> class.
        /// </summary>
        private ProductLicense()
        {
            // ShopId 0 is what makes IsDefault true, so only this constructor, or a copy of
            // Default, yields a default license.
            this.ShopId = 0;
            this.Features = new ProductLicenseFeatures();
            // Expiry at MinValue makes IsExpired true for any later now, and GetRemainingDays
            // returns 0.
            this.ActivationTime = DateTime.MinValue;
            this.ExpirationTime = DateTime.MinValue;
            // Non-null, so IsVerified is true. MinValue plus MaxVerificationInterval equals
            // MaxValue, so IsVerificationValid is true for every now.
            this.VerificationTime = DateTime.MinValue;
            this.VerificationInterval = MaxVerificationInterval;
        }


        /// <summary>
        /// Initializes a new instance of the ProductLicense class.
        /// </summary>
        /// <param name="data">The activation token data.</param>
        internal ProductLicense(ProductLicenseData data)
        {
            if (data is null)
                throw new ArgumentNullException(nameof(data));

            // Zero is reserved for the Default instance. Rejecting it keeps IsDefault from being
            // true for data-built licenses.
            if (data.ShopId == 0u)
                throw new ArgumentException("Invalid certificate ID.", nameof(data));

            this.ShopId = data.ShopId;
            // The features are copied into a new collection, so later changes to the data's
            // feature source do not reach this license.
            this.Features = new ProductLicenseFeatures(data.Features);
            this.ActivationTime = data.ActivationTime;
            this.ExpirationTime = data.ExpirationTime;
            this.VerificationTime = data.VerificationTime;
            this.VerificationInterval = data.VerificationInterval;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ProductLicense"/> class, copying the validation from the specified product license instance.
        /// </summary>
        /// <param name="license">The license to copy.</param>
        /// <exception cref="ArgumentNullException"><paramref name="license"/> is <see langword="null"/>.</exception>
        public ProductLicense(ProductLicense license)
        {
            if(license is null)
                throw new ArgumentNullException(nameof(license));

            this.ShopId = license.ShopId;
            // The features instance is shared, not copied. That is harmless because
            // ProductLicenseFeatures exposes no mutators.
            this.Features = license.Features;
            this.ActivationTime = license.ActivationTime;
            this.ExpirationTime = license.ExpirationTime;
            this.VerificationTime = license.VerificationTime;
            this.VerificationInterval = license.VerificationInterval;
        }


        /// <summary>
        /// Gets the identifier of the cerificate instance with which this instance is associated.
        /// </summary>
        /// <value>The certificate identifier.</value>
        public uint ShopId { get; }

        /// <summary>
        /// Gets the certificate feature descriptors.
        /// </summary>
        /// <value>The certificate feature descriptors.</value>
        public ProductLicenseFeatures Features { get; }

        /// <summary>
        /// Gets the time from which the validatiom is considered as valid.
        /// </summary>
        /// <value>The validation token activation time.</value>
        public DateTime ActivationTime { get; }

        /// <summary>
        /// Gets the time until the validatiom is considered as valid.
        /// </summary>
        /// <value>The validation token expiration time.</value>
        public DateTime ExpirationTime { get; }

        /// <summary>
        /// Gets the time of last successfull validation.
        /// </summary>
        /// <value>The last successfull validation time.</value>
        public DateTime? VerificationTime { get; }

        /// <summary>
        /// Gets the time interval in which validation must be done.
        /// </summary>
        /// <value>The time interval in which validation must be done.</value>
        public TimeSpan VerificationInterval { get; }

        /// <summary>
        /// Gets a boolean value indicating whether this instance is the default license instance.
        /// </summary>
        /// <value><see langword="true"/> if this instance is the default validation instance; otherwise, <see langword="false"/>.</value>
        public bool IsDefault => this.ShopId == 0;

        /// <summary>
        /// Gets a boolean value indicating whether this instance has been verified at least once.
        /// </summary>
        /// <value><see langword="true"/> is the instance has been verified at least once; otherwise, <see langword="false"/>.</value>
        public bool IsVerified => this.VerificationTime is not null;


        /// <summary>
        /// Calculates number of remaining days that the license remains valid.
        /// </summary>
        /// <param name="now">Current UTC date and time.</param>
        /// <returns>Number of days that the license remains valid.</returns>
        public int GetRemainingDays(DateTime now)
        {
            // Only calendar dates in UTC are compared, so times of day are ignored. Example:
            // expiry on the 10th at 08:00 and now on the 8th at 23:00 give 10 - 8 = 2 days.
            var days = this.ExpirationTime.ToUniversalTime().Date - now.ToUniversalTime().Date;

            // A past expiry gives a negative span, which is clamped to 0.
            return System.Math.Max(days.Days, 0);
        }


        /// <summary>
        /// Determines whether the license is valid.
        /// </summary>
        /// <param name="now">Current UTC date and time.</param>
        /// <returns><see langword="true"/> if the license is valid and can be used; otherwise, <see langword="false"/>.</returns>
        public bool IsValid(DateTime now) => !this.IsExpired(now);

        /// <summary>
        /// Determines whether license is expired.
        /// </summary>
        /// <param name="now">Current UTC date and time.</param>
        /// <returns><see langword="true"/> if the license is expired, which means it is not valid any more, and can not be used; otherwise, <see langword="false"/>.</returns>
        public bool IsExpired(DateTime now) => now.ToUniversalTime() > this.ExpirationTime;

        /// <summary>
        /// Determines whether the license verification is valid.
        /// </summary>
        /// <param name="now">Current UTC date and time.</param>
        /// <returns><see langword="true"/> if the license is verified and still valid, and no verification required; otherwise, <see langword="false"/>.</returns>
        public bool IsVerificationValid(DateTime now)
        {
            // A license never verified is never considered verification-valid, whatever its
            // interval.
            if (this.VerificationTime is null)
                return false;

            // The bound is inclusive. Example: verified on day 1 at 10:00 with a 24 h interval
            // stays valid until exactly day 2 at 10:00.
            return now.ToUniversalTime() <= this.VerificationTime.Value.Add(this.VerificationInterval);
        }

        /// <summary>
        /// Checks whether license has feature with specified name.
        /// </summary>
        /// <param name="name">The name of the license feature.</param>
        /// <returns><see langword="true"/> when feature exists; otherwise, <see langword="false"/>.</returns>
        public bool HasFeature(string name)
        {
            // Matches the feature's ProductSku with ordinal, case-sensitive comparison, so a
            // feature whose value is null still counts as present.
            return this.Features.HasFeature(name);
        }


        /// <summary>
        /// Creates the default validation instance (in case <paramref name="certificateId"/> is <c>0</c>) or empty validation instance.
        /// </summary>
        /// <param name="certificateId">The certificate identifier.</param>
        /// <returns>The instance of <see cref="ProductLicense"/> class.</returns>
        public static ProductLicense CreateDefaultOrEmpty(uint certificateId)
        {
            // Zero always maps to the shared Default singleton, never to a new instance.
            if (certificateId == 0)
                return Default;
            else
                return CreateEmpty(certificateId);
        }

        /// <summary>
        /// Creates the empty license, which always has <see cref="IsValid(DateTime)"/> return <see langword="false"/>.
        /// </summary>
        /// <param name="certificateId">The certificate identifier.</param>
        /// <returns>The instance of <see cref="ProductLicense"/> class.</returns>
        public static ProductLicense CreateEmpty(uint certificateId)
        {
            // Expiry at MinValue means IsValid is false for any now after MinValue.
            return new ProductLicenseBuilder()
                .SetShopId(certificateId)
                .SetActivationTime(DateTime.MinValue)
                .SetExpirationTime(DateTime.MinValue)
                .SetVerificationTime(DateTime.MinValue)
                .SetVerificationInterval(MaxVerificationInterval)
                .ConfigureFeatures(builder =>
                {
                    // A MaxDeviceCount of 0 means the empty license permits no devices.
                    builder.SetMaxDeviceCount(0, DateTime.MinValue, DateTime.MinValue);
                })
                .Build();
        }


        /// <inheritdoc />
        public override int GetHashCode()
        {
            // Hashes the same fields Equals compares. Features hashes order-independently,
            // matching its equality, so equal licenses hash equally.
            return HashCode.Combine(
                this.ShopId,
                this.Features,
                this.ActivationTime,
                this.ExpirationTime,
                this.VerificationTime,
                this.VerificationInterval
            );
        }

        /// <inheritdoc />
        public override bool Equals(object? obj)
        {
            // For a non-license object the cast gives null, and the static Equals returns false.
            return this.Equals(obj as ProductLicense);
        }


        /// <inheritdoc />
        public bool Equals(ProductLicense? other)
        {
            return Equals(this, other);
        }


        /// <summary>
        /// Determines whether the specified objects are equal.
        /// </summary>
        /// <param name="first">The first object to compare.</param>
        /// <param name="second">The second object to compare.</param>
        /// <returns><see langword="true" /> if the objects are considered equal, <see langword="false" /> otherwise. If both objects are <see langword="null" />, the value <see langword="true" /> is returned.</returns>
        /// <seealso cref="object.Equals(object, object)"/>
        [SuppressMessage("Design", "CA1062:Validate arguments of public methods", Justification = "Designed to gracefully handle null values.")]
        public static bool Equals(ProductLicense? first, ProductLicense? second)
        {
            // Covers both-null and same-instance before any field access.
            if (ReferenceEquals(first, second))
                return true;

            if ((first is null) || (second is null))
                return false;

            return
                    first.ShopId == second.ShopId &&
                    ProductLicenseFeatures.Equals(first.Features, second.Features) &&
                    first.ActivationTime == second.ActivationTime &&
                    first.ExpirationTime == second.ExpirationTime &&
                    first.VerificationTime == second.VerificationTime &&
                    first.VerificationInterval == second.VerificationInterval;
        }
    }
}
