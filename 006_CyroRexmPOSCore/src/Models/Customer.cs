/*
 * Holds a customer card record as a versioned model keyed by CardId. It covers tax identifiers, an
 * active flag, an optional expiration, credit and discount settings, and a nested Address and
 * Contact. IsExpired derives expiry from the expiration date and the current UTC time.
 * CustomerInfo.Create reads IsExpired and IsActive before copying a customer. DeepClone also
 * copies the nested Address and Contact and the version, while equality and hashing run over the
 * same twelve properties.
 */
using CyroRex.Data;
using CyroRex.Math;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Validators;
using System;
using System.ComponentModel.DataAnnotations;

using static CyroRex.Math.Extensions.DecimalExtensions;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class Customer : VersionableModel<string>, IDeepCloneable<Customer>
	{
		#region Localized Properties // ---------------------------------------

		private static readonly CustomerValidator validator = new CustomerValidator();

		#endregion Localized Properties

		private string cardId;
		private string crn;
		private string vatId;
		private string taxId;
		private bool isActive;
		private DateTime? expirationDate;
		private string name;
		private Money credit;
		private decimal creditRate;
		private decimal discountRate;
		private Address address;
		private Contact contact;

		#region Properties // --------------------------------------------------

		/// <summary>
		/// CardId is the key, and GetId at the end of the class returns it.
		/// </summary>
		[Key]
		public string CardId
		{
			get { return cardId; }
			set { SetValue(ref cardId, value); }
		}

		public string CRN
		{
			get { return crn; }
			set { SetValue(ref crn, value); }
		}

		public string VatId
		{
			get { return vatId; }
			set { SetValue(ref vatId, value); }
		}

		public string TaxId
		{
			get { return taxId; }
			set { SetValue(ref taxId, value); }
		}

		public bool IsActive
		{
			get { return isActive; }
			set { SetValue(ref isActive, value); }
		}

		public DateTime? ExpirationDate
		{
			get
			{
				return expirationDate;
			}
			set
			{
				SetValue(ref expirationDate, value);
			}
		}

		public string Name
		{
			get { return name; }
			set { SetValue(ref name, value); }
		}

		public Money Credit
		{
			get { return credit; }
			set { SetValue(ref credit, value); }
		}

		public decimal CreditRate
		{
			get { return creditRate; }
			set { SetValue(ref creditRate, value); }
		}

		public decimal DiscountRate
		{
			get { return discountRate; }
			// The discount rate is rounded with RoundTo(2) on every set. CreditRate has no
			// rounding.
			set { SetValue(ref discountRate, value.RoundTo(2)); }
		}

		public Address Address
		{
			get { return address; }
			set { SetValue(ref address, value); }
		}

		public Contact Contact
		{
			get { return contact; }
			set { SetValue(ref contact, value); }
		}

		/// <summary>
		/// Computed on each read and not stored.
		/// </summary>
		public bool IsExpired
		{
			get
			{
				var expDate = ExpirationDate;
				// A missing expiration means the card never expires. Otherwise the date is
				// converted with ToUniversalTime, which shifts a Local or Unspecified value by the
				// machine's offset. The card counts as expired from that instant on, because the
				// comparison is >=.
				return (expDate == null) ? false : DateTime.UtcNow >= expDate.Value.ToUniversalTime();
			}
		}

		#endregion Properties

		#region Constructors // ------------------------------------------------

		/// <summary>
		/// A new customer starts active, with an empty Address and Contact instead of nulls.
		/// </summary>
		public Customer() : base(validator)
		{
			isActive = true;
			address = new Address();
			contact = new Contact();
		}

		#endregion Constructors

		#region ICloneable // --------------------------------------------------

		public Customer DeepClone()
		{
			// The null-conditional calls let a customer whose Address or Contact was set to null
			// clone to null instead of throwing.
			var address_ = this.Address?.DeepClone();
			var contact_ = this.Contact?.DeepClone();

			var ret = new Customer
			{
				cardId = this.cardId,
				crn = this.crn,
				expirationDate = this.expirationDate,
				vatId = this.vatId,
				taxId = this.taxId,
				isActive = this.isActive,
				name = this.name,
				credit = this.credit,
				creditRate = this.creditRate,
				discountRate = this.discountRate,
				address = address_,
				contact = contact_
			};

			// Copies the base version from the source, because the initializer only sets this
			// class's fields.
			ret.SetVersionFrom(this);

			return ret;
		}

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}

		#endregion ICloneable

		#region IEquatable // --------------------------------------------------

		public override bool Equals(object obj)
		{
			return Equals(obj as Customer);
		}

		public bool Equals(Customer other)
		{
			if (ReferenceEquals(this, other)) return true;

			if (other == null) return false;

			// Address and Contact are compared with their == operators. Contact's operator
			// compares field by field.
			return
				CardId == other.CardId &&
				CRN == other.CRN &&
				VatId == other.VatId &&
				TaxId == other.TaxId &&
				IsActive == other.IsActive &&
				ExpirationDate == other.ExpirationDate &&
				Name == other.Name &&
				Credit == other.Credit &&
				CreditRate == other.CreditRate &&
				DiscountRate == other.DiscountRate &&
				Address == other.Address &&
				Contact == other.Contact;
		}

		public static bool operator ==(Customer item1, Customer item2)
		{
			if (ReferenceEquals(item1, item2)) return true;

			if (ReferenceEquals(item1, null) || ReferenceEquals(item2, null)) return false;

			return item1.Equals(item2);
		}

		public static bool operator !=(Customer item1, Customer item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// The constant wraps to a negative int under unchecked. Each property is folded in
				// by multiply-then-XOR in the same order Equals checks them.
				int code = (int)2166136261;
				code = (code * 16777619) ^ this.CardId?.GetHashCode() ?? 0;
				code = (code * 16777619) ^ this.CRN?.GetHashCode() ?? 0;
				code = (code * 16777619) ^ this.VatId?.GetHashCode() ?? 0;
				code = (code * 16777619) ^ this.TaxId?.GetHashCode() ?? 0;
				code = (code * 16777619) ^ this.IsActive.GetHashCode();
				code = (code * 16777619) ^ this.ExpirationDate?.GetHashCode() ?? 0;
				code = (code * 16777619) ^ this.Name?.GetHashCode() ?? 0;
				code = (code * 16777619) ^ this.Credit.GetHashCode();
				code = (code * 16777619) ^ this.CreditRate.GetHashCode();
				code = (code * 16777619) ^ this.DiscountRate.GetHashCode();
				code = (code * 16777619) ^ this.Address?.GetHashCode() ?? 0;
				code = (code * 16777619) ^ this.Contact?.GetHashCode() ?? 0;
				return code;
			}
		}

		public override string ToString()
		{
			// Shows only CardId and Name, in quotes, so an empty or null value stays visible as
			// ''.
			return $"CardId: '{CardId}', Name: '{Name}'";
		}

		#endregion IEquatable

		/// <summary>
		/// Returns the Key property, CardId, as the model identity.
		/// </summary>
		public override string GetId() => CardId;
	}
}
