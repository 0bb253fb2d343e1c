/*
 * Holds a snapshot of a customer's identity, identifiers, address and contact, detached from the
 * Customer it came from. Create checks that the card is neither expired nor inactive and then
 * deep-copies Address and Contact into a new instance. Equality and hashing run over the same
 * seven properties, and DeepClone makes an independent copy.
 */
using CyroRex.Common.Extensions;
using CyroRex.Data;
using System;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class CustomerInfo : DomainObject, IDeepCloneable<CustomerInfo>, IEquatable<CustomerInfo>
	{
		private string name;
		private string cardId;
		private string crn;
		private string vatId;
		private string taxId;
		private Address address;
		private Contact contact;

		#region Properties // --------------------------------------------------

		public string CardId
		{
			get { return cardId; }
			set { SetValue(ref cardId, value); }
		}

		public string Name
		{
			get { return name; }
			set { SetValue(ref name, value); }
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

		#endregion Properties

		/// <summary>
		/// Name starts as an empty string, while the other fields, including Address and Contact,
		/// stay null. This differs from Customer, which creates its nested objects. No validator is
		/// passed to the base.
		/// </summary>
		public CustomerInfo()
		{
			name = string.Empty;
		}

		/// <summary>
		/// Chains to the parameterless constructor first, so Name is already empty when cardId is
		/// set.
		/// </summary>
		public CustomerInfo(string cardId) : this()
		{
			this.cardId = cardId;
		}

		#region ICloneable // ------------------------------------------------

		public CustomerInfo DeepClone()
		{
			var address_ = this.Address?.DeepClone();
			var contact_ = this.Contact?.DeepClone();

			// The cardId constructor is used, and the remaining fields go into the backing fields
			// directly. The nested objects come from the copies made above.
			return new CustomerInfo(CardId)
			{
				name = this.name,
				crn = this.crn,
				vatId = this.vatId,
				taxId = this.taxId,
				address = address_,
				contact = contact_
			};
		}

		#endregion ICloneable

		#region IEquatable // --------------------------------------------------

		public override bool Equals(object obj)
		{
			return Equals(obj as CustomerInfo);
		}

		public bool Equals(CustomerInfo other)
		{
			if (ReferenceEquals(this, other)) return true;

			if (other == null) return false;

			// Address and Contact go through their == operators, so two infos with field-equal
			// contacts still match.
			return
				Name == other.Name &&
				CardId == other.CardId &&
				CRN == other.CRN &&
				VatId == other.VatId &&
				TaxId == other.TaxId &&
				Address == other.Address &&
				Contact == other.Contact;
		}

		public static bool operator ==(CustomerInfo item1, CustomerInfo item2)
		{
			if (ReferenceEquals(item1, item2)) return true;

			if (ReferenceEquals(item1, null) || ReferenceEquals(item2, null)) return false;

			return item1.Equals(item2);
		}

		public static bool operator !=(CustomerInfo item1, CustomerInfo item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				int code = (int)2166136261;
				code = (code * 16777619) ^ this.Name?.GetHashCode() ?? 0;
				code = (code * 16777619) ^ this.CardId?.GetHashCode() ?? 0;
				code = (code * 16777619) ^ this.CRN?.GetHashCode() ?? 0;
				code = (code * 16777619) ^ this.VatId?.GetHashCode() ?? 0;
				code = (code * 16777619) ^ this.TaxId?.GetHashCode() ?? 0;
				code = (code * 16777619) ^ this.Address?.GetHashCode() ?? 0;
				code = (code * 16777619) ^ this.Contact?.GetHashCode() ?? 0;
				return code;
			}
		}

		#endregion IEquatable

		public static CustomerInfo Create(Customer customer)
		{
			if (customer == null)
				throw new ArgumentNullException(nameof(customer));

			// Expiry is tested before the active flag, so an expired and inactive card reports
			// expiry. ExpirationDate.Value cannot be null here, because IsExpired is true only
			// when a date exists.
			if (customer.IsExpired)
				throw new InvalidOperationException(Messages.CustomerCardExpiredFormat.FormatWith(customer.ExpirationDate.Value));

			if (!customer.IsActive)
				throw new InvalidOperationException(Messages.CustomerCardIsInactive);

			// Copying the nested objects keeps later edits to the customer's Address or Contact
			// out of this snapshot.
			var address = customer.Address?.DeepClone();
			var contact = customer.Contact?.DeepClone();

			var info = new CustomerInfo(customer.CardId);
			// The property sets are wrapped in BeginInit and EndInit on the base, while DeepClone
			// writes the fields without them.
			info.BeginInit();
			info.Name = customer.Name;
			info.CRN = customer.CRN;
			info.VatId = customer.VatId;
			info.TaxId = customer.TaxId;
			info.Address = address;
			info.Contact = contact;
			info.EndInit();

			return info;
		}

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}
	}
}
