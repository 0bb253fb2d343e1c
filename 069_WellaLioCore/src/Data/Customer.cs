/*
 * Identifies a receipt's customer by an ID and the kind of ID it is, with equality by value on
 * both. The typed constructors turn a TaxNumber, VatNumber or ICO into a string-based CustomerId.
 * They pass it to the main constructor, which validates it for that kind.
 */
using System;

namespace WellaLio.Core.Data {
	public sealed class Customer : IEquatable<Customer> {
		private readonly CustomerId _id;
		private readonly CustomerIdType _type;

		public Customer(Customer customer) {
			if (customer == (Customer)null)
				throw new ArgumentNullException(nameof(customer));

			// No validation here, because the source was checked when it was built.
			_id = new CustomerId(customer.Id);
			_type = customer.Type;
		}
		public Customer(TaxNumber dic) : this(new CustomerId((string)dic), CustomerIdType.DIC) { }
		public Customer(VatNumber icDph) : this(new CustomerId((string)icDph), CustomerIdType.ICDPH) { }
		public Customer(ICO ico) : this(new CustomerId((string)ico), CustomerIdType.ICO) { }
		public Customer(string id) : this(new CustomerId(id), CustomerIdType.Other) { }
		public Customer(CustomerId id, CustomerIdType type) {
			_id = id ?? throw new ArgumentNullException(nameof(id));

			var isValid = false;
			// Each kind checks the ID with its own type's IsValid, and Other accepts any ID. Any
			// type value not listed here is rejected.
			switch (type) {
				case CustomerIdType.DIC: isValid = TaxNumber.IsValid((string)id); break;
				case CustomerIdType.ICDPH: isValid = VatNumber.IsValid((string)id); break;
				case CustomerIdType.ICO: isValid = ICO.IsValid((string)id); break;
				case CustomerIdType.Other: isValid = true; break;
				default: isValid = false; break;
			}
			if (!isValid)
				throw new ArgumentException("Invalid customer ID.", nameof(id));

			_type = type;

		}


		#region Properties

		public CustomerId Id {
			get { return _id; }
		}
		public CustomerIdType Type {
			get { return _type; }
		}
		#endregion

		/// <summary>
		/// Combines the ID's hash with the type's hash, so customers that Equals treats as equal
		/// (it compares exactly these two) get the same hash.
		/// </summary>
		public override int GetHashCode() {
			const int prime = 16777619;
			unchecked {
				int hash = -2128831035 * prime;
				hash = (hash ^ Id?.GetHashCode() ?? 0) * prime;
				hash = hash ^ Type.GetHashCode();
				return hash;
			}
		}
		public override bool Equals(object obj) {
			return Equals(obj as Customer);
		}
		public bool Equals(Customer other) {
			return Customer.Equals(this, other);
		}
		public static bool Equals(Customer x, Customer y) {
			// The same reference, including two nulls, counts as equal; a single null does not.
			if (ReferenceEquals(x, y))
				return true;
			if (ReferenceEquals(x, null) || ReferenceEquals(y, null))
				return false;

			// The ID comparison uses CustomerId's == operator.
			return x.Id == y.Id
				&& x.Type == y.Type;
		}
		public static bool operator ==(Customer x, Customer y) {
			return Customer.Equals(x, y);
		}
		public static bool operator !=(Customer x, Customer y) {
			return !Customer.Equals(x, y);
		}

		internal Customer Clone() {
			return new Customer(this);
		}
	}
}
