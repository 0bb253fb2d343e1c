/*
 * Holds one company address (street, city, zip code, country and address type) as a validated
 * domain object compared by value. DeepClone, Equals, GetHashCode and the == and != operators all
 * cover the same five fields, so changing the field list means changing all of them together.
 */
using System;
using CyroRex.Data;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Validators;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class CompanyAddress : DomainObject,
        IDeepCloneable<CompanyAddress>
    {
        #region Fields

        static readonly CompanyAddressValidator validator = new CompanyAddressValidator();

        private string street;
        private string city;
        private string zipCode;
        private string country;
        private CompanyAddressType type;

        #endregion

        public CompanyAddress() : base(validator)
        {
        }

        #region Properties

        public string Street { get => this.street; set => SetValue(ref this.street, value); }
        public string City { get => this.city; set => SetValue(ref this.city, value); }
        public string ZipCode { get => this.zipCode; set => SetValue(ref this.zipCode, value); }
        public string Country { get => this.country; set => SetValue(ref this.country, value); }
        public CompanyAddressType Type { get => this.type; set => SetValue(ref this.type, value); }

        #endregion

        #region Methods

        /// <summary>
        /// Writes the backing fields directly, bypassing SetValue; the four strings are immutable,
        /// so copying their references is enough.
        /// </summary>
        public CompanyAddress DeepClone() => new CompanyAddress
        {
            street = this.street,
            city = this.city,
            zipCode = this.zipCode,
            country = this.country,
            type = this.type,
        };

        public override bool Equals(object obj) => this.Equals(obj as CompanyAddress);

        /// <summary>
        /// Strings compare ordinally and case-sensitively, so "Main St" and "main st" are different
        /// streets; Type must match as well.
        /// </summary>
        public bool Equals(CompanyAddress other)
        {
            if (ReferenceEquals(this, other)) return true;

            return other != null
                && this.Street == other.Street
                && this.City == other.City
                && this.ZipCode == other.ZipCode
                && this.Country == other.Country
                && this.Type == other.Type;
        }

        public override int GetHashCode()
        {
            // Mixes the fields in a fixed order by multiplying and XOR-ing, and unchecked lets the
            // products wrap around instead of throwing. The type field is hashed without a null
            // check, unlike the four strings.
            unchecked
            {
                int hash = (int)2166136261;
                hash = (hash * 16777619) ^ this.street?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ this.city?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ this.zipCode?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ this.country?.GetHashCode() ?? 0;
                hash = (hash * 16777619) ^ this.type.GetHashCode();
                return hash;
            }
        }

        object IDeepCloneable.DeepClone() => this.DeepClone();

        #endregion

        #region Statics

        /// <summary>
        /// The reference check comes first: two nulls are equal, one null is unequal, and only two
        /// non-null addresses reach Equals.
        /// </summary>
        public static bool operator ==(CompanyAddress item1, CompanyAddress item2)
        {
            if (ReferenceEquals(item1, item2))
                return true;
            if (item1 is null || item2 is null)
                return false;
            return item1.Equals(item2);
        }

        public static bool operator !=(CompanyAddress item1, CompanyAddress item2) => !(item1 == item2);

        #endregion
    }
}
