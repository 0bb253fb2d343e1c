using TextHelpers = CyroRex.Common.Extensions.StringExtensions;

namespace WellaLio.Core.Data
{
    using System;
    using System.Text;
    using WellaLio.Core;
    using Adapters;
    using App.Text;

    /// <summary>
    /// Represents the physical address of the organization unit.
    /// </summary>
    public sealed class IdentityPhysicalAddress
    {
        #region Private Fields

        private readonly String qn;
        private readonly String qo;
        private readonly String qp;
        private readonly String qq;
        private readonly String qr;
        private readonly IdentityDeliveryAddress qs;

        #endregion

        #region Construction and Initialization

        /// <summary>
        /// Iinitialize an instance of <see cref="IdentityPhysicalAddress" /> class.
        /// </summary>
        /// <param name="country">Country of physical address, must be not null and not empty and no longer than 255 character.</param>
        /// <param name="municipality">Municipality of physical address, must be not null and not empty and no longer than 255 character.</param>
        /// <param name="streetName">Street name of physical address, must be not null and not empty and no longer than 255 character.</param>
        /// <param name="buildingNumber">Building number of physical address, must not be empty and no longer than 255 character.</param>
        /// <param name="propertyRegistrationNumber">Property registration number of physical address, must not be empty and no longer than 255 character.</param>
        /// <param name="deliveryAddress"></param>
        public IdentityPhysicalAddress(String country, String municipality, String streetName, String buildingNumber = null, String propertyRegistrationNumber = null, IdentityDeliveryAddress deliveryAddress = null)
        {
            // Country, municipality and street are required, with length 1 to 255; null throws
            // ArgumentNullException and a bad length throws ArgumentException.
            if (country == null)
            {
                throw new ArgumentNullException(nameof(country));
            }

            if (country.Length < 1 || country.Length > 255)
            {
                throw new ArgumentException(StringTable.GetString113(), nameof(country));
            }

            if (municipality == null)
            {
                throw new ArgumentNullException(nameof(municipality));
            }

            if (municipality.Length < 1 || municipality.Length > 255)
            {
                throw new ArgumentException(StringTable.GetString115(), nameof(municipality));
            }

            if (streetName == null)
            {
                throw new ArgumentNullException(nameof(streetName));
            }

            if (streetName.Length < 1 || streetName.Length > 255)
            {
                throw new ArgumentException(StringTable.GetString117(), nameof(streetName));
            }

            // Building and property numbers are optional; null is accepted, but an empty string or
            // one over 255 characters is rejected.
            if (buildingNumber != null)
            {
                if (buildingNumber.Length < 1 || buildingNumber.Length > 255)
                {
                    throw new ArgumentException(StringTable.GetString118(), nameof(buildingNumber));
                }
            }

            if (propertyRegistrationNumber != null)
            {
                if (propertyRegistrationNumber.Length < 1 || propertyRegistrationNumber.Length > 255)
                {
                    throw new ArgumentException(StringTable.GetString120(), nameof(propertyRegistrationNumber));
                }
            }

            this.qn = country;
            // The municipality goes to qp and the street to qo, matching the properties; keep this
            // pairing when adding fields.
            this.qp = municipality;
            this.qo = streetName;
            this.qq = buildingNumber;
            this.qr = propertyRegistrationNumber;
            this.qs = deliveryAddress;
        }

        /// <summary>
        /// Initialize an instance of <see cref="IdentityPhysicalAddress" />
        /// based on the existing <see cref="IdentityPhysicalAddress" />.
        /// </summary>
        /// <param name="address"></param>
        public IdentityPhysicalAddress(IdentityPhysicalAddress address)
        {
            if (address == null)
            {
                throw new ArgumentNullException(nameof(address));
            }

            this.qn = address.Country;
            this.qo = address.StreetName;
            this.qp = address.Municipality;
            this.qq = address.BuildingNumber;
            this.qr = address.PropertyRegistrationNumber;
            // Only the delivery address is cloned; the strings are immutable and can be shared.
            this.qs = address.DeliveryAddress?.Clone();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the country of address of the physical address.
        /// </summary>
        public String Country => this.qn;

        /// <summary>
        /// Gets the street name of the physical address.
        /// </summary>
        public String StreetName => this.qo;

        /// <summary>
        /// Gets the municipality of the physical address.
        /// </summary>
        public String Municipality => this.qp;

        /// <summary>
        /// Gets the building number of the physical address.
        /// </summary>
        public String BuildingNumber => this.qq;

        /// <summary>
        /// Gets the property registration number of the physical address.
        /// </summary>
        public String PropertyRegistrationNumber => this.qr;

        /// <summary>
        /// Gets the delivery address.
        /// </summary>
        public IdentityDeliveryAddress DeliveryAddress => this.qs;

        #endregion

        #region Public Methods

        /// <summary>
        /// Creates a new copy of current instance.
        /// </summary>
        /// <returns></returns>
        internal IdentityPhysicalAddress CreateCopy()
        {
            return new IdentityPhysicalAddress(this);
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <returns>A string that represents the current object.</returns>
        public override String ToString()
        {
            return this.ToString(IdentityPhysicalAddressStringOptions.None);
        }

        /// <summary>
        /// Returns a string that represents the current object.
        /// </summary>
        /// <param name="options">Specifies format of the string representation.</param>
        /// <returns>A string that represents the current object.</returns>
        public String ToString(IdentityPhysicalAddressStringOptions options)
        {
            // Built in order: street, then the numbers, then a separator, optional postal code,
            // municipality, and optionally the country.
            var sb = new StringBuilder();

            sb.Append(this.StreetName);

            var propertyNumber = this.PropertyRegistrationNumber;
            var buildingNumber = this.BuildingNumber;
            // With both numbers present, the property number comes first and the two are joined by
            // a separator; with only one, that one alone follows the street.
            if (TextHelpers.IsNotNullNorEmpty(propertyNumber) && TextHelpers.IsNotNullNorEmpty(buildingNumber))
            {
                sb.Append(StringTable.GetString122());
                sb.Append(propertyNumber);
                sb.Append(StringTable.GetString123());
                sb.Append(buildingNumber);
            }
            else if (TextHelpers.IsNotNullNorEmpty(propertyNumber))
            {
                sb.Append(StringTable.GetString122());
                sb.Append(propertyNumber);
            }
            else if (TextHelpers.IsNotNullNorEmpty(buildingNumber))
            {
                sb.Append(StringTable.GetString122());
                sb.Append(buildingNumber);
            }

            sb.Append(StringTable.GetString075());

            // The postal code comes from the delivery address and is left out when there is no
            // delivery address or it is empty.
            var postalCode = this.DeliveryAddress?.PostalCode;
            if (TextHelpers.IsNotNullNorEmpty(postalCode))
            {
                sb.Append(postalCode + StringTable.GetString122());
            }

            sb.Append(this.Municipality);

            // HideCountry is matched only as an exact value, while HideDomesicCountry is tested as
            // a flag and hides the country only when IsDomesticCountry holds.
            var hideCountry = (options == IdentityPhysicalAddressStringOptions.HideCountry)
                || ((options.HasFlag(IdentityPhysicalAddressStringOptions.HideDomesicCountry)) && this.IsDomesticCountry());

            if (!hideCountry)
            {
                sb.Append(StringTable.GetString075() + this.Country);
            }

            return sb.ToString();
        }

        #endregion

        #region Privated Methods

        /// <summary>
        /// Compares the upper-case invariant form, so letter case in the stored country does not
        /// matter.
        /// </summary>
        private Boolean IsDomesticCountry()
        {
            var countryUpper = this.Country.ToUpperInvariant();
            return
                countryUpper == StringTable.GetString124() ||
                countryUpper == StringTable.GetString125() ||
                countryUpper == StringTable.GetString126() ||
                countryUpper == StringTable.GetString127();
        }

        #endregion
    }
}
