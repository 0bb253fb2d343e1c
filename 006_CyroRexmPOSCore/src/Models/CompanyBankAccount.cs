/*
 * Holds one company bank account as a domain object checked by a shared validator. Every property
 * setter goes through the base SetValue, while DeepClone writes the fields directly on a new
 * instance. Equality compares all six fields by value. The hash code folds in the same six fields
 * in a fixed order, so two accounts that compare equal go through identical hashing steps.
 */
using CyroRex.Data;
using CyroRex.mPOS.Core.Validators;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class CompanyBankAccount : DomainObject, IDeepCloneable<CompanyBankAccount>
	{
		#region Localized Properties // ---------------------------------------

		/// <summary>
		/// One static validator instance serves every account and is passed to the base in the
		/// constructor.
		/// </summary>
		private static readonly CompanyBankAccountValidator validator = new CompanyBankAccountValidator();

		#endregion Localized Properties

		private string bankCountry;
		private string bankName;
		private string iban;
		private string number;
		private string swift;
		private bool isDefault;

		#region Properties // --------------------------------------------------

		public string BankCountry
		{
			get { return bankCountry; }
			set { SetValue(ref bankCountry, value); }
		}

		public string BankName
		{
			get { return bankName; }
			set { SetValue(ref bankName, value); }
		}

		public string IBAN
		{
			get { return iban; }
			set { SetValue(ref iban, value); }
		}

		public string Number
		{
			get { return number; }
			set { SetValue(ref number, value); }
		}

		public string SWIFT
		{
			get { return swift; }
			set { SetValue(ref swift, value); }
		}

		public bool IsDefault
		{
			get { return isDefault; }
			set { SetValue(ref isDefault, value); }
		}

		#endregion Properties

		#region Constructors // ------------------------------------------------

		public CompanyBankAccount() : base(validator) { }

		#endregion Constructors

		#region ICloneable // --------------------------------------------------

		/// <summary>
		/// Copies the six fields straight into a new account and bypasses SetValue. The fields are
		/// strings and a bool, so the copy shares no mutable state with the source.
		/// </summary>
		public CompanyBankAccount DeepClone()
		{
			return new CompanyBankAccount
			{
				bankCountry = this.bankCountry,
				bankName = this.bankName,
				iban = this.iban,
				number = this.number,
				swift = this.swift,
				isDefault = this.isDefault
			};
		}

		/// <summary>
		/// Serves callers that only hold the non-generic IDeepCloneable by forwarding to the typed
		/// copy.
		/// </summary>
		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}

		#endregion ICloneable

		#region IEquatable // --------------------------------------------------

		public override bool Equals(object obj)
		{
			// The as cast turns null or any other type into null, and the typed overload then
			// answers false.
			return Equals(obj as CompanyBankAccount);
		}

		public bool Equals(CompanyBankAccount other)
		{
			if (ReferenceEquals(this, other)) return true;

			// This check uses the overloaded ==, which settles a null operand with ReferenceEquals
			// before calling Equals, so it does not loop back here.
			if (other == null) return false;

			return bankCountry == other.bankCountry && bankName == other.bankName && iban == other.iban && number == other.number && swift == other.swift && isDefault == other.isDefault;
		}

		public static bool operator ==(CompanyBankAccount item1, CompanyBankAccount item2)
		{
			// ReferenceEquals is needed instead of ==, because == on these operands would call
			// this operator again. It also makes two nulls equal.
			if (ReferenceEquals(item1, item2)) return true;

			if (ReferenceEquals(item1, null) || ReferenceEquals(item2, null)) return false;

			return item1.Equals(item2);
		}

		public static bool operator !=(CompanyBankAccount item1, CompanyBankAccount item2)
		{
			return !(item1 == item2);
		}

		public override int GetHashCode()
		{
			unchecked
			{
				// The constant is larger than int.MaxValue, so the cast compiles only inside
				// unchecked and wraps to a negative int. Each later step multiplies the running
				// code, letting it overflow and wrap, then XORs in one field's hash.
				int code = (int)2166136261;
				code = (code * 16777619) ^ this.bankCountry?.GetHashCode() ?? 0;
				code = (code * 16777619) ^ this.bankName?.GetHashCode() ?? 0;
				code = (code * 16777619) ^ this.iban?.GetHashCode() ?? 0;
				code = (code * 16777619) ^ this.number?.GetHashCode() ?? 0;
				code = (code * 16777619) ^ this.swift?.GetHashCode() ?? 0;
				code = (code * 16777619) ^ this.isDefault.GetHashCode();
				return code;
			}
		}

		#endregion IEquatable
	}
}
