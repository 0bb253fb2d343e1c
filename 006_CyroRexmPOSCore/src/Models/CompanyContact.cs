/*
 * Holds one company contact person as a validated domain object: name, phone numbers, email, a
 * note and a default flag. Setters go through the base SetValue. DeepClone copies all eight fields
 * directly. Equals compares the same eight fields that GetHashCode folds in, which keeps equal
 * contacts on equal hashes.
 */
using CyroRex.Data;
using CyroRex.mPOS.Core.Validators;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class CompanyContact : DomainObject, IDeepCloneable<CompanyContact>
	{
		#region Localized Properties // ---------------------------------------

		/// <summary>
		/// Static, so every contact shares one validator, which the constructor hands to the base.
		/// </summary>
		private static readonly CompanyContactValidator validator = new CompanyContactValidator();

		#endregion Localized Properties

		private string fax;
		private string phone;
		private string mobile;
		private string email;
		private bool isDefault;
		private string name;
		private string surname;
		private string note;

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

		public bool IsDefault
		{
			get { return isDefault; }
			set { SetValue(ref isDefault, value); }
		}

		public string Name
		{
			get { return name; }
			set { SetValue(ref name, value); }
		}

		public string Surname
		{
			get { return surname; }
			set { SetValue(ref surname, value); }
		}

		public string Note
		{
			get { return note; }
			set { SetValue(ref note, value); }
		}

		#endregion Properties

		#region Constructors // ------------------------------------------------

		public CompanyContact() : base(validator) { }

		#endregion Constructors

		#region ICloneable // --------------------------------------------------

		/// <summary>
		/// Assigns the backing fields rather than the properties, so no SetValue call runs on the
		/// new copy. All fields are strings or a bool, so nothing mutable is shared.
		/// </summary>
		public CompanyContact DeepClone()
		{
			return new CompanyContact
			{
				fax = this.fax,
				phone = this.phone,
				mobile = this.mobile,
				email = this.email,
				isDefault = this.isDefault,
				name = this.name,
				surname = this.surname,
				note = this.note,
			};
		}

		/// <summary>
		/// Forwards to the typed DeepClone for callers that hold only the non-generic interface.
		/// </summary>
		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}

		#endregion ICloneable

		#region IEquatable // --------------------------------------------------

		public override bool Equals(object obj)
		{
			return Equals(obj as CompanyContact);
		}

		public bool Equals(CompanyContact other)
		{
			if (ReferenceEquals(this, other)) return true;

			// The overloaded == handles null through ReferenceEquals first, so this check does not
			// recurse into Equals.
			if (other == null) return false;

			// Strings are compared with ==, so two contacts match only if every text field matches
			// exactly, case included, and null differs from an empty string.
			return fax == other.fax && phone == other.phone && mobile == other.mobile && email == other.email && isDefault == other.isDefault && name == other.name && surname == other.surname && note == other.note;
		}

		public static bool operator ==(CompanyContact item1, CompanyContact item2)
		{
			// Comparing with ReferenceEquals avoids calling this same operator, and it makes null
			// == null true.
			if (ReferenceEquals(item1, item2)) return true;

			if (ReferenceEquals(item1, null) || ReferenceEquals(item2, null)) return false;

			return item1.Equals(item2);
		}

		public static bool operator !=(CompanyContact item1, CompanyContact item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// The cast wraps the oversized constant to a negative int under unchecked. Each
				// step multiplies the running value, with overflow wrapping silently, then XORs in
				// the next field in the same order Equals uses.
				int code = (int)2166136261;
				code = (code * 16777619) ^ this.fax?.GetHashCode() ?? 0;
				code = (code * 16777619) ^ this.phone?.GetHashCode() ?? 0;
				code = (code * 16777619) ^ this.mobile?.GetHashCode() ?? 0;
				code = (code * 16777619) ^ this.email?.GetHashCode() ?? 0;
				code = (code * 16777619) ^ this.isDefault.GetHashCode();
				code = (code * 16777619) ^ this.name?.GetHashCode() ?? 0;
				code = (code * 16777619) ^ this.surname?.GetHashCode() ?? 0;
				code = (code * 16777619) ^ this.note?.GetHashCode() ?? 0;
				return code;
			}
		}

		#endregion IEquatable
	}
}
