/*
 * Holds an immutable longitude and latitude pair as decimals, rejecting values outside the
 * geographic ranges or with more than MaxScale decimal places. The constructor and TryParse share
 * the same IsValid checks, so a parsed value never reaches a throwing constructor. The text form
 * is "longitude;latitude", written and read with a format provider that defaults to the invariant
 * culture.
 */
using CyroRex.Math.Helpers;
using System;
using System.Globalization;

namespace CyroRex.Portos.Core.Models
{
    public readonly struct GeoCoordinates : IEquatable<GeoCoordinates>, ICloneable
    {
        private const NumberStyles StringNumberStyle = NumberStyles.AllowDecimalPoint | NumberStyles.AllowLeadingSign | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite;
        private const char Separator = ';';

        public const byte MaxScale = 10;

        /// <summary>
        /// The default instance has both values at zero, so it compares equal to a real point at
        /// 0;0.
        /// </summary>
        public static readonly GeoCoordinates Unknown = default;

        /// <summary>
        /// Runs the same validation as the main constructor on the source's values.
        /// </summary>
        public GeoCoordinates(GeoCoordinates coords)
            : this(coords.Longitude, coords.Latitude) { }

        public GeoCoordinates(decimal longitude, decimal latitude)
        {
            ValidateLongitude(longitude);
            ValidateLatitude(latitude);
            Longitude = longitude;
            Latitude = latitude;
        }

        public decimal Longitude { get; }
        public decimal Latitude { get; }

        public static void ValidateLongitude(decimal value)
        {
            if (!IsValidLongitude(value))
            {
                throw new ArgumentOutOfRangeException(nameof(value), "Argument must be in range of -180 to 180");
            }
        }

        public static void ValidateLatitude(decimal value)
        {
            if (!IsValidLatitude(value))
            {
                throw new ArgumentOutOfRangeException(nameof(value), "Argument must be in range of -90 to 90");
            }
        }

        /// <summary>
        /// Bounds are inclusive, so -180 and 180 are both accepted; the scale check limits how many
        /// decimal places a value may carry.
        /// </summary>
        public static bool IsValidLongitude(decimal value)
            => DecimalHelper.GetScale(value) <= MaxScale
            &&
            (value >= -180.0m && value <= 180.0m);

        public static bool IsValidLatitude(decimal value)
            => DecimalHelper.GetScale(value) <= MaxScale
            &&
            (value >= -90.0m && value <= 90.0m);

        public override int GetHashCode() => HashCode.Combine(Longitude, Latitude);

        public override bool Equals(object obj) => obj is GeoCoordinates coords && Equals(coords);

        public bool Equals(GeoCoordinates other) => Equals(this, other);

        /// <summary>
        /// Decimal equality compares values, so 1.0 and 1.00 match even though their scales differ.
        /// </summary>
        public static bool Equals(GeoCoordinates left, GeoCoordinates right) =>
            (left.Latitude == right.Latitude)
            &&
            (left.Longitude == right.Longitude);

        public static bool operator ==(GeoCoordinates left, GeoCoordinates right) => Equals(left, right);

        public static bool operator !=(GeoCoordinates left, GeoCoordinates right) => !(left == right);

        object ICloneable.Clone() => new GeoCoordinates(this);

        /// <summary>
        /// Null text throws instead of returning false. The input must split into exactly two parts
        /// on ';': "13.4;52.5" gives longitude 13.4 and latitude 52.5, while "1;2;3" or an
        /// out-of-range value yields false and default. The number style permits a sign, a decimal
        /// point and surrounding whitespace, but no thousands separators or exponent.
        /// </summary>
        public static bool TryParse(string text, IFormatProvider format, out GeoCoordinates coordinates)
        {
            if (text is null)
            {
                throw new ArgumentNullException(nameof(text));
            }

            string[] numbers = text.Split(Separator);

            if (numbers.Length == 2
                &&
                decimal.TryParse(numbers[0], StringNumberStyle, format, out decimal longitude)
                &&
                decimal.TryParse(numbers[1], StringNumberStyle, format, out decimal latitude)
                &&
                IsValidLongitude(longitude)
                &&
                IsValidLatitude(latitude))
            {
                coordinates = new GeoCoordinates(longitude, latitude);

                return true;
            }

            coordinates = default;

            return false;
        }

        public static GeoCoordinates Parse(string text) => Parse(text, CultureInfo.InvariantCulture);

        public static GeoCoordinates Parse(string text, IFormatProvider format)
        {
            if (text is null)
            {
                throw new ArgumentNullException(nameof(text));
            }

            if (TryParse(text, format, out GeoCoordinates coordinates))
            {
                return coordinates;
            }

            throw new FormatException("Invalid format.");
        }

        public override string ToString() => ToString(CultureInfo.InvariantCulture);

        /// <summary>
        /// Writes longitude first to match the order TryParse reads, so output parsed with the same
        /// provider yields an equal value.
        /// </summary>
        public string ToString(IFormatProvider format)
        {
            if (format is null)
            {
                format = CultureInfo.InvariantCulture;
            }

            return $"{Longitude.ToString(format)}{Separator}{Latitude.ToString(format)}";
        }
    }
}
