/*
 * Holds the fax, phone, mobile and email of a person or customer as a validated domain object.
 * Customer and CustomerInfo hold one of these and compare it with ==, so the field-wise equality
 * defined here becomes part of their equality. DeepClone copies the four strings directly into a
 * new instance.
 */
using CyroRex.Data;
using CyroRex.mPOS.Core.Validators;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class Contact : DomainObject, IDeepCloneable<Contact>
	{
		#region Localized Properties // ---------------------------------------

		/// <summary>
		/// Shared by all contacts and passed to the base constructor.
		/// </summary>
		private static readonly ContactValidator validator = new ContactValidator();

		#endregion Localized Properties

		private string fax;
		private string phone;
		private string mobile;
		private string email;

		#region Properties // --------------------------------------------------

		public string Fax
		{
			get { return fax; }
			set { SetValue(ref fax, value); }
		}

		public string Phone
		{
			get { return phone; }
			set { SetValue(ref phone, value); }
		}

		public string Mobile
		{
			get { return mobile; }
			set { SetValue(ref mobile, value); }
		}

		public string Email
		{
			get { return email; }
			set { SetValue(ref email, value); }
		}

		#endregion Properties

		#region Constructors // ------------------------------------------------

		public Contact() : base(validator) { }

		#endregion Constructors

		#region ICloneable // ------------------------------------------------

		/// <summary>
		/// Writes the backing fields directly, so the base SetValue is not called for the copy.
		/// </summary>
		public Contact DeepClone()
		{
			return new Contact
			{
				fax = this.fax,
				phone = this.phone,
				mobile = this.mobile,
				email = this.email
			};
		}

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}

		#endregion ICloneable

		#region IEquatable // --------------------------------------------------

		public override bool Equals(object obj)
		{
			// A null or non-Contact argument becomes null through as, and the typed overload
			// returns false for it.
			return Equals(obj as Contact);
		}

		public bool Equals(Contact other)
		{
			if (ReferenceEquals(this, other)) return true;

			if (other == null) return false;

			// Exact string comparison, so a null number and an empty number count as different.
			return fax == other.fax && phone == other.phone && mobile == other.mobile && email == other.email;
		}

		public static bool operator ==(Contact item1, Contact item2)
		{
			// Uses ReferenceEquals so this operator does not call itself. Two nulls compare equal;
			// one null compares unequal.
			if (ReferenceEquals(item1, item2)) return true;

			if (ReferenceEquals(item1, null) || ReferenceEquals(item2, null)) return false;

			return item1.Equals(item2);
		}

		public static bool operator !=(Contact item1, Contact item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// The constant wraps to a negative int inside unchecked. Each of the four fields
				// is mixed in by multiply-then-XOR in the order Equals checks them.
				int code = (int)2166136261;
				code = (code * 16777619) ^ this.fax?.GetHashCode() ?? 0;
				code = (code * 16777619) ^ this.phone?.GetHashCode() ?? 0;
				code = (code * 16777619) ^ this.mobile?.GetHashCode() ?? 0;
				code = (code * 16777619) ^ this.email?.GetHashCode() ?? 0;
				return code;
			}
		}

		#endregion IEquatable
	}
}
