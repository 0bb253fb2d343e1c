/*
 * Holds a customer's company identity as four strings and compares them by value. Values are
 * stored as given without checks, whether they come from raw arguments, another company or a
 * create/update request. Equality and hashing both use ordinal comparison on all four strings.
 * DeepClone goes through the copy constructor, which suffices because strings are immutable.
 */
using CyroRex.Data;

namespace CyroRex.Portos.Core.Models
{
	public sealed class CustomerCompany : IDeepCloneable<CustomerCompany>, IEquatable<CustomerCompany>
	{
		/// <summary>
		/// Usable only from within this class, since the type is sealed.
		/// </summary>
		protected CustomerCompany(string name, string crn, string vatId, string taxId)
		{
			Name = name;
			CRN = crn;
			VatId = vatId;
			TaxId = taxId;
		}

		public CustomerCompany(CustomerCompany company)
		{
			if (company is null)
			{
				throw new ArgumentNullException(nameof(company));
			}

			Name = company.Name;
			CRN = company.CRN;
			VatId = company.VatId;
			TaxId = company.TaxId;
		}

		public CustomerCompany(CreateUpdateCustomerCompany company)
		{
			if (company is null)
			{
				throw new ArgumentNullException(nameof(company));
			}

			Name = company.Name;
			CRN = company.CRN;
			VatId = company.VatId;
			TaxId = company.TaxId;
		}

		public string Name { get; private set; }
		public string CRN { get; private set; }
		public string VatId { get; private set; }
		public string TaxId { get; private set; }

		public override int GetHashCode()
		{
			var builder = new HashCode();

			builder.Add(Name, StringComparer.Ordinal);
			builder.Add(CRN, StringComparer.Ordinal);
			builder.Add(VatId, StringComparer.Ordinal);
			builder.Add(TaxId, StringComparer.Ordinal);

			return builder.ToHashCode();
		}

		public override bool Equals(object obj)
		{
			return Equals(obj as CustomerCompany);
		}

		public bool Equals(CustomerCompany other)
		{
			return Equals(this, other);
		}

		/// <summary>
		/// Reference equality first covers two nulls and the same instance. Otherwise both must be
		/// non-null and every field must match under case-sensitive ordinal comparison.
		/// </summary>
		public static bool Equals(CustomerCompany left, CustomerCompany right)
		{
			return
				object.ReferenceEquals(left, right) ||
				(
				left != null &&
				right != null &&
				StringComparer.Ordinal.Equals(left.Name, right.Name) &&
				StringComparer.Ordinal.Equals(left.CRN, right.CRN) &&
				StringComparer.Ordinal.Equals(left.VatId, right.VatId) &&
				StringComparer.Ordinal.Equals(left.TaxId, right.TaxId)
				);
		}

		public CustomerCompany DeepClone()
		{
			return new CustomerCompany(this);
		}

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}
	}
}
