/*
 * Defines two concrete license features that store a typed value as the raw string of a generic
 * feature base. Each has a constructor that serializes the typed value, a cloning constructor, and
 * a constructor that converts a plain ProductLicenseFeature after checking its SKU. Each overrides
 * GetValue to turn the raw string back into the typed value: a comma-separated code list for one
 * and a byte count for the other.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace CyroRex.Portos.Core.Models
{
    public sealed class DkpsFeature : ProductLicenseFeature<ProductLicenseDkps>
    {
        private const char ItemSeparator = ',';

        /// <summary>
        /// A null code list serializes to a null raw value, which the base constructor accepts.
        /// </summary>
        public DkpsFeature(IEnumerable<string> dkps, DateTime activationTime, DateTime? expirationTime = null)
            : base(
                productSku:     "DKPs",
                rawValue:       Serialize(dkps),
                name:           "Zoznam kódov on-line registračných pokladníc",
                activationTime: activationTime,
                expirationTime: expirationTime)
        {
        }

        /// <summary>
        /// Cloning hook.
        /// </summary>
        public DkpsFeature(DkpsFeature feature)
            : base(feature)
        {
        }

        /// <summary>
        /// Lets a generic feature read from stored license data be reinterpreted as this type,
        /// failing if its SKU is not "DKPs".
        /// </summary>
        public DkpsFeature(ProductLicenseFeature feature)
            : base(feature, expectedProductSku: "DKPs")
        {
        }

        protected override ProductLicenseDkps GetValue(string rawValue)
        {
            IEnumerable<string>? dkps = Deserialize(rawValue);
            // A null raw value becomes an empty code list instead of a null.
            return new ProductLicenseDkps(dkps ?? Enumerable.Empty<string>());
        }

        internal static string? Serialize(IEnumerable<string>? dkps)
        {
            if (dkps is null)
            {
                return null;
            }

            // Null items are skipped and the rest are joined with commas: for the items "A", null,
            // "B" the result is "A,B". Items that contain a comma are not escaped, so they split
            // apart on the way back.
            return String.Join(
                ItemSeparator.ToString(CultureInfo.InvariantCulture),
                dkps.Where(dkp => dkp != null));
        }

        internal static IEnumerable<string>? Deserialize(string? value)
        {
            // A null value stays null. An empty string yields one empty item, because Split
            // returns a single element when the separator is absent.
            return value?.Split(ItemSeparator);
        }
    }

    public sealed class MaxDeviceCountFeature : ProductLicenseFeature<byte>
    {
        public MaxDeviceCountFeature(byte count, DateTime activationTime, DateTime? expirationTime = null)
            : base(
                productSku:     "MaxDeviceCount",
                rawValue:       count.ToString(CultureInfo.InvariantCulture),
                name:           $"Maximálny počet súčasne pripojiteľných zariadení.",
                activationTime: activationTime,
                expirationTime: expirationTime)
        {
        }

        /// <summary>
        /// Cloning hook.
        /// </summary>
        public MaxDeviceCountFeature(MaxDeviceCountFeature feature)
            : base(feature)
        {
        }

        public MaxDeviceCountFeature(ProductLicenseFeature feature)
            : base(feature, expectedProductSku: "MaxDeviceCount")
        {
        }

        protected override byte GetValue(string? value) => Parse(value);

        internal static byte Parse(string? value)
        {
            // Throws for a null value, non-numeric text, or a number outside 0 to 255: "256"
            // raises OverflowException.
            return Byte.Parse(value!, CultureInfo.InvariantCulture);
        }
    }
}
