/*
 * Holds a WGS84 longitude/latitude pair as decimals. Both constructors run the two validators,
 * which check the range, the decimal scale and the length that DecimalDigits reports for the
 * formatted value. The copy constructor and Clone go through the same checks. Equality compares
 * numeric values, and the hash mixes both coordinates in a fixed order.
 */
using System;
using System.Globalization;
using Adapters;

namespace WellaLio.Core.Data {
	/// <summary>
	/// Represents GRS EPSG 4326 coordinates: lon/lat north/east in siginificant degree format.
	/// </summary>
	/// <seealso href="https://en.wikipedia.org/wiki/World_Geodetic_System" />
	/// <seealso href="https://en.wikipedia.org/wiki/World_Geodetic_System#Latitude_and_longitude" />
	public struct GeoCoordinates : IEquatable<GeoCoordinates>, ICloneable {
		#region Fields

		/// <summary>
		/// The validators use this as the minimum and DegreesFractionalPartMaxLength as the maximum
		/// for the formatted length, so the accepted range is 1 to 20.
		/// </summary>
		private const byte DegreesIntegerPartMaxLength = 1;
		private const byte DegreesFractionalPartMaxLength = 20;
		// ReSharper disable once MemberCanBePrivate.Global
        public const byte MaxScale = 10;

		/// <summary>
		/// This is the default struct value, so both coordinates are zero, and it is never passed
		/// through the constructor.
		/// </summary>
		public static readonly GeoCoordinates Unknown = new GeoCoordinates();

		private readonly decimal _longitude;
		private readonly decimal _latitude;

		#endregion

		#region Constructors

		/// <exception cref="ArgumentOutOfRangeException">Coordinates are out of WGS84 bounds.</exception>
		/// <seealso href="https://epsg.io/4326"/>
		public GeoCoordinates(GeoCoordinates coords) : this(coords.Longitude, coords.Latitude) { }

		/// <exception cref="ArgumentOutOfRangeException">Coordinates are out of WGS84 bounds.</exception>
		/// <seealso href="https://epsg.io/4326"/>
		public GeoCoordinates(decimal longitude, decimal latitude) {
			// Longitude is checked first, so when both values are out of range the exception
			// concerns longitude.
			ValidateLongitude(longitude);
			ValidateLatitude(latitude);

			_longitude = longitude;
			_latitude = latitude;
		}

		#endregion

		#region Properties

		/// <summary>
		/// Gets longitude.
		/// </summary>
		public decimal Longitude => _longitude;

		public decimal Latitude => _latitude;

		#endregion

		#region Validators

		/// <summary>
		/// Validates longitude.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">Value is out of WGS84 bounds.</exception>
		public static void ValidateLongitude(decimal value) {
			if (!IsValidLongitude(value)) {
				throw new ArgumentOutOfRangeException(nameof(value), "Value is out of WGS84 bounds.");
			}
		}

		/// <summary>
		/// Validates latitude.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">Value is out of WGS84 bounds.</exception>
		public static void ValidateLatitude(decimal value) {
			if (!IsValidLatitude(value)) {
				throw new ArgumentOutOfRangeException(nameof(value), "Value is out of WGS84 bounds.");
			}
		}

		public static bool IsValidLongitude(decimal value) {
            var scale = DecimalDigits.GetScale(value);
			var integerNumberLength = DecimalDigits.GetFormattedLength(value, CultureInfo.InvariantCulture);

			// The decimal constructor arguments build -180.0 and 180.0, which is 1800 at scale 1
			// with the sign flag set for the lower bound, so both ends are inclusive. Example:
			// 14.42 has scale 2 and lies in range; 180.00000000001 fails the range test and also
			// has scale 11, which is above MaxScale.
			return (scale <= MaxScale)
				&& (value >= new decimal(1800, 0, 0, true, 1)) && (value <= new decimal(1800, 0, 0, false, 1))
				&& (integerNumberLength >= DegreesIntegerPartMaxLength)
				&& (integerNumberLength <= DegreesFractionalPartMaxLength);
		}

		public static bool IsValidLatitude(decimal value) {
            var scale = DecimalDigits.GetScale(value);
			var integerNumberLength = DecimalDigits.GetFormattedLength(value, CultureInfo.InvariantCulture);

			// The bounds are -90.0 and 90.0, built the same way as 900 at scale 1. The scale and
			// formatted-length rules are the same as for longitude.
			return (scale <= MaxScale)
				&& (value >= new decimal(900, 0, 0, true, 1)) && (value <= new decimal(900, 0, 0, false, 1))
				&& (integerNumberLength >= DegreesIntegerPartMaxLength)
				&& (integerNumberLength <= DegreesFractionalPartMaxLength);
		}

		#endregion

		#region Equality members

		public override int GetHashCode() {
			// These are the FNV-1 offset basis and prime. The unchecked block lets the
			// multiplications wrap instead of throwing on overflow.
			var hash = unchecked((int) 2166136261);
			unchecked {
				hash = (hash*0x01000193) ^ Longitude.GetHashCode();
				hash = (hash*0x01000193) ^ Latitude.GetHashCode();
			}
			return hash;
		}

		public override bool Equals(object obj) {
			return (obj is GeoCoordinates) && Equals((GeoCoordinates) obj);
		}

		public bool Equals(GeoCoordinates other) {
			return Equals(this, other);
		}

		public static bool Equals(GeoCoordinates x, GeoCoordinates y) {
			// Decimal equality compares numeric value, so 14.5 and 14.50 are equal coordinates.
			return x.Latitude == y.Latitude
				   && x.Longitude == y.Longitude;
		}

		public static bool operator ==(GeoCoordinates x, GeoCoordinates y) {
			return Equals(x, y);
		}

		public static bool operator !=(GeoCoordinates x, GeoCoordinates y) {
			return !Equals(x, y);
		}

		#endregion

		#region ICloneable

		object ICloneable.Clone() {
			// Cloning goes through the copy constructor, which validates both values again.
			return new GeoCoordinates(this);
		}

		#endregion
	}
}
