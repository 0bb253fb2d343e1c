using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using WellaLio.Core.Helpers;
using App.Text;

namespace WellaLio.Core.Data
{
	/// <summary>
	/// Identifikátor daného softwarového/programového prostředku.
	/// Hodnota je SHA1 hash složek oddělených znakem | (ASCII hodnota 0x7C), a to následovně:
	/// <para>
	/// VENDOR NAME | PPE-KK NAME | PPE-KK VERSION | CHDU NAME | CHDU VERSION
	/// </para>
	/// </summary>
	public sealed class SWID : IEquatable<SWID>, IComparable<SWID>, IDeepCloneable<SWID>, ICloneable, IEnumerable<char>
	{
		/// <summary>
		/// Popisuje požadovanou délku textu SWID.
		/// </summary>
		public const byte ValueLength = 40;

		private readonly string _value;


		#region Constructor

		/// <exception cref="ArgumentNullException"><c>value</c> is <c>null</c></exception>
		/// <exception cref="ArgumentException">vstupní string není v platném formátu</exception>
		public SWID(string value)
		{
			// Null is rejected before the pattern check.
			if (value == null) throw new ArgumentNullException(nameof(value));

			SWID.Validate(value);

			this._value = value;
		}

		#endregion


		/// <summary>
		/// Délka SWID.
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
			// The string-table pattern is formatted with 40 as the required length.
			return value != null &&
					Regex.IsMatch(value, String.Format(StringTable.GetString282(), ValueLength));
		}

		/// <exception cref="ArgumentException"></exception>
		private static void Validate(string value)
		{
			if (!IsValid(value)) throw new ArgumentException(StringTable.GetString010(), nameof(value));
		}


		#region Casting

		public static implicit operator SWID(string value)
		{
			if (value == null) return null;

			return new SWID(value);
		}

		public static implicit operator string(SWID swId)
		{
			if (swId == (object)null) return null;

			return swId._value;
		}

		#endregion


		#region Comparing, Equality

		/// <inheritdoc />
		public override int GetHashCode()
		{
			// Uppercasing puts values that are equal ignoring case into the same hash bucket.
			return this._value.ToUpperInvariant().GetHashCode();
		}

		/// <inheritdoc />
		public override bool Equals(object obj)
		{
			var swId = obj as SWID;
			return this.Equals(swId);
		}

		/// <inheritdoc />
		/// <para>Ignoruje case.</para>
		public bool Equals(SWID other)
		{
			return SWID.Equals(this, other);
		}

		/// <inheritdoc />
		public static bool Equals(SWID x, SWID y)
		{
			// ReSharper disable CompareNonConstrainedGenericWithNull
			if (x == (object)y) return true;
			// Reference checks through object; the value comparison below ignores case.
			if (x == (object)null || y == (object)null) return false;
			// ReSharper restore CompareNonConstrainedGenericWithNull

			return String.Equals(x._value, y._value, StringComparison.OrdinalIgnoreCase);
		}

		/// <inheritdoc />
		public static bool operator ==(SWID x, SWID y)
		{
			return SWID.Equals(x, y);
		}

		/// <inheritdoc />
		public static bool operator !=(SWID x, SWID y)
		{
			return !SWID.Equals(x, y);
		}

		/// <inheritdoc />
		/// <para>Ignoruje case.</para>
		public int CompareTo(SWID other)
		{
			if (other == null) return 1; // objekt je větší protože není null

			// Null sorts first; otherwise the order ignores case.
			return String.Compare(this._value, other._value, StringComparison.OrdinalIgnoreCase);
		}
		#endregion


		/// <inheritdoc />
		public override string ToString()
		{
			// ToString uppercases, but the implicit string conversion returns the stored casing.
			// So "ab…" prints as "AB…" yet converts to "ab…".
			return this._value.ToUpperInvariant();
		}


		/// <summary>
		/// Metoda generuje SWID ze zadaného vstupu
		/// na základě metodologie popsané v Podrobném návodu pro regisrace pokladen
		/// (kapitola 11.5.2 SWID – Software ID).
		/// </summary>
		/// <exception cref="ArgumentNullException"><c>garleLiaProductInfo</c> musí být zadaný.</exception>
		public static SWID Create(GarleLiaProductInfo garleLiaProductInfo)
		{
			if (garleLiaProductInfo == null) throw new ArgumentNullException(nameof(garleLiaProductInfo));

			var encoding = Encoding.UTF8;

			// Foramát konverze musí dodržet rozdělovače _dle podrobného návodu_
			var concatenatedPara = CreateConcatenatedSWIDInputs(garleLiaProductInfo);
			// SHA-1 yields 20 bytes, written as 40 hex characters to match ValueLength; the
			// constructor validates the result again.
			var swID = CryptoHelper.ComputeSHA1HexHashString(concatenatedPara, encoding);

			return new SWID(swID);
		}

		/// <exception cref="ArgumentNullException"><c>garleLiaProductInfo</c> musí být zadaný</exception>
		private static string CreateConcatenatedSWIDInputs(GarleLiaProductInfo garleLiaProductInfo)
		{
			// Joined as VendorName|PPEKK.Name|PPEKK.Version|CHDU.Name|CHDU.Version, for example
			// "A|B|1|C|2". String.Join writes a null field as an empty string, so "A||1|C|2" still
			// hashes. Changing the order or the separator changes the SWID.
			if (garleLiaProductInfo == null) throw new ArgumentNullException(nameof(garleLiaProductInfo));

			// Foramát konverze musí dodržet rozdělovače _dle podrobného návodu_
			return String.Join("|", new string[]
			{
				garleLiaProductInfo.VendorName,
				garleLiaProductInfo.PPEKK.Name,
				garleLiaProductInfo.PPEKK.Version,
				garleLiaProductInfo.CHDU.Name,
				garleLiaProductInfo.CHDU.Version
			});
		}


		/// <inheritdoc />
		public SWID DeepClone()
		{
			// The clone is validated again.
			return new SWID(this._value);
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
