/*
 * Holds a postal address as four string fields, all checked by one validator shared across
 * instances. Equality compares those fields, the hash is built to match that equality, and the
 * deep copy duplicates the field values into a new instance.
 */
using CyroRex.Data;
using CyroRex.mPOS.Core.Validators;
using System;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class Address : DomainObject, IDeepCloneable<Address>
	{
		#region Constructors

		/// <summary>
		/// Hands the shared static validator to the base class, so every Address validates with the
		/// same AddressValidator instance.
		/// </summary>
		public Address()
			: base(validator)
		{
		}

		#endregion Constructors

		#region Public

		#region Properties

		public string Street
		{
			get { return street; }
			set { SetValue(ref street, value); }
		}

		public string City
		{
			get { return city; }
			set { SetValue(ref city, value); }
		}

		public string ZipCode
		{
			get { return zipCode; }
			set { SetValue(ref zipCode, value); }
		}

		public string Country
		{
			get { return country; }
			set { SetValue(ref country, value); }
		}

		#endregion Properties

		#region Operations

		public Address DeepClone()
		{
			// Writes the backing fields directly in the initializer, so SetValue is not called
			// while the copy is built.
			return new Address
			{
				street = this.street,
				city = this.city,
				zipCode = this.zipCode,
				country = this.country
			};
		}

		#endregion Operations

		#region Overrides

		public override Boolean Equals(Object obj)
		{
			return Equals(obj as Address);
		}

		#endregion Overrides

		#region IEquatable

		public Boolean Equals(Address other)
		{
			if (ReferenceEquals(this, other))
				return true;

			return other != null &&
					this.street == other.street &&
					this.city == other.city &&
					this.zipCode == other.zipCode &&
					this.country == other.country;
		}

		/// <summary>
		/// Null on both sides counts as equal through ReferenceEquals; the Object casts keep the
		/// null checks from calling this operator again.
		/// </summary>
		public static Boolean operator ==(Address item1, Address item2)
		{
			if (ReferenceEquals(item1, item2))
				return true;
			if (((Object)item1 == null) || ((Object)item2 == null))
				return false;

			return item1.Equals(item2);
		}

		public static Boolean operator !=(Address item1, Address item2)
		{
			return !(item1 == item2);
		}

		public override Int32 GetHashCode()
		{
			unchecked // Overflow is okay, just wrap around
			{
				int hash = (int)2166136261;
				// FNV-style multiply and XOR; when a field is null the lifted XOR yields null and
				// ?? 0 resets the running hash to 0, dropping the earlier fields, while equal
				// addresses still get equal hashes.
				hash = ((hash * 16777619) ^ street?.GetHashCode()) ?? 0;
				hash = ((hash * 16777619) ^ city?.GetHashCode()) ?? 0;
				hash = ((hash * 16777619) ^ zipCode?.GetHashCode()) ?? 0;
				hash = ((hash * 16777619) ^ country?.GetHashCode()) ?? 0;
				return hash;
			}
		}

		#endregion IEquatable

		#endregion Public

		#region Private

		private static readonly AddressValidator validator = new AddressValidator();

		private string street;
		private string city;
		private string zipCode;
		private string country;

		#region IDeepCloneable

		Object IDeepCloneable.DeepClone() => this.DeepClone();

		#endregion IDeepCloneable

		#endregion Private
	}
}
