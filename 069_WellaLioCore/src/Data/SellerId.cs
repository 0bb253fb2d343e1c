/*
 * Wraps a seller identifier string that is checked when the object is built and cannot change
 * afterwards. The constructor rejects null and then matches the value against a regular
 * expression, which sets the allowed characters and length. Equality, hashing and ordering all
 * ignore letter case, but ToString and the string conversion return the value exactly as it was
 * given. Implicit conversions turn null into null in both directions, and cloning sends the value
 * back through the constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using App.Text;

namespace WellaLio.Core.Data
{
	/// <summary>
	/// Jedinečný identifikátor prodejce, má-li jej prodejce přidělený.
	/// </summary>
	public sealed class SellerId: IEquatable<SellerId>, IComparable<SellerId>, IDeepCloneable<SellerId>, ICloneable, IEnumerable<char>
	{
		/// <summary>
		/// These bounds are only enforced through the regex pattern they are formatted into, so
		/// changing them changes what IsValid accepts.
		/// </summary>
		public const byte MinLength = 1;
		public const byte MaxLength = 50;

		private readonly string _value;


		#region Constructor

		/// <exception cref="ArgumentNullException"><c>value</c> is <c>null</c>.</exception>
		/// <exception cref="ArgumentException">Formát není správný.</exception>
		public SellerId(string value)
		{
			// IsValid already returns false for null, so this earlier check makes null raise
			// ArgumentNullException instead of ArgumentException.
			if (value == null) throw new ArgumentNullException(nameof(value));

			SellerId.Validate(value);

			this._value = value;
		}

		#endregion


		/// <summary>
		/// Délka identifikátoru platby.
		/// </summary>
		public int Length
		{
			get { return this._value.Length; }
		}


		/// <summary>
		/// Určuje, zda má string platný formát.
		/// </summary>
		public static bool IsValid(string value)
		{
			// The pattern comes from the string table, with MinLength filled into {0} and
			// MaxLength into {1} by String.Format.
			return value != null &&
				Regex.IsMatch(value, String.Format(StringTable.GetString280(), MinLength, MaxLength));
		}

		/// <exception cref="ArgumentException"></exception>
		private static void Validate(string value)
		{
			if (!IsValid(value)) throw new ArgumentException(StringTable.GetString281(), nameof(value));
		}


		#region Casting

		public static implicit operator SellerId(string value)
		{
			// A null string becomes a null SellerId, while a non-null invalid string throws from
			// the constructor.
			if (value == null) return null;

			return new SellerId(value);
		}

		public static implicit operator string(SellerId SellerId)
		{
			if (SellerId == (object)null) return null;

			return SellerId._value;
		}

		#endregion


		#region Comparing, Equality

		/// <inheritdoc />
		public override int GetHashCode()
		{
			// Uppercasing before hashing gives "ab1" and "AB1" the same hash, since Equals treats
			// them as equal.
			return this._value.ToUpperInvariant().GetHashCode();
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			return (obj is SellerId) ? this.Equals(obj as SellerId) : false;
		}

		/// <inheritdoc />
		/// <para>Ignoruje case.</para>
		public bool Equals(SellerId other)
		{
			return SellerId.Equals(this, other);
		}

		/// <inheritdoc />
		public static bool Equals(SellerId x, SellerId y)
		{
			// ReSharper disable CompareNonConstrainedGenericWithNull
			if (x == (object)y) return true;
			// The casts to object compare references, which keeps these null checks from calling
			// the overloaded == and recursing.
			if (x == (object)null || y == (object)null) return false;
			// ReSharper restore CompareNonConstrainedGenericWithNull

			return String.Equals(x._value, y._value, StringComparison.OrdinalIgnoreCase);
		}

		/// <inheritdoc />
		public static bool operator ==(SellerId x, SellerId y)
		{
			return SellerId.Equals(x, y);
		}

		/// <inheritdoc />
		public static bool operator !=(SellerId x, SellerId y)
		{
			return !SellerId.Equals(x, y);
		}


		/// <inheritdoc />
		/// Ignoruje case.
		public int CompareTo(SellerId other)
		{
			// Any instance sorts after null.
			if (other == null) return 1; // objekt je větší protože není null

			return String.Compare(this._value, other._value, StringComparison.OrdinalIgnoreCase);
		}

		#endregion


		/// <inheritdoc />
		public override string ToString()
		{
			return this._value;
		}


		/// <inheritdoc />
		public SellerId DeepClone()
		{
			return new SellerId(this._value);
		}

		/// <inheritdoc />
		/// <exclude />
		object IDeepCloneable.DeepClone()
		{
			return this.DeepClone();
		}

		/// <inheritdoc />
		/// <exclude />
		object ICloneable.Clone()
		{
			return this.DeepClone();
		}


		/// <exclude />
		public IEnumerator<char> GetEnumerator()
		{
			return this._value.GetEnumerator();
		}

		/// <exclude />
		IEnumerator IEnumerable.GetEnumerator()
		{
			return this.GetEnumerator();
		}
	}
}
