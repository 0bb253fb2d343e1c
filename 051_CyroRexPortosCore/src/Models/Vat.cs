/*
 * Represents the VAT rate for one category as an immutable versioned resource under the "vats"
 * name, keyed by category.
 */
using System.ComponentModel.DataAnnotations;
using CyroRex.Data;
using CyroRex.Portos.Core.Builders;

namespace CyroRex.Portos.Core.Models
{
	public sealed class Vat : VersionableResource<int>, IDeepCloneable<Vat>, IVatInfo
	{
		/// <summary>
		/// Category serves as both the string resource id and, cast to int, the numeric id returned
		/// by GetId.
		/// </summary>
		protected override string GetResourceId() => Category.ToString();

		public Vat(
			VatCategory category,
			VatRate rate) : base("vats")
		{
			Category = category;
			Rate = rate;
		}

		[Key]
		public VatCategory Category { get; }
		public VatRate Rate { get; }

		public override bool Equals(object obj) => Equals(obj as Vat);

		/// <summary>
		/// Compares only Category and Rate, so version state does not affect equality.
		/// </summary>
		public bool Equals(Vat other)
		{
			if(ReferenceEquals(this, other))
				return true;
			return other != null &&
			        Category == other.Category &&
			        Rate == other.Rate;
		}

		public override int GetHashCode() => new HashCodeBuilder(Category, Rate).Build();
		public override int GetId() => (int)Category;

		public override string ToString()
		{
			return $"Category: {Category}, Rate: {Rate}";
		}

		public Vat DeepClone()
		{
			var newVat = new Vat(Category, Rate);
			// Copies the version so the clone reflects the original's resource state.
			newVat.SetVersionFrom(this);
			return newVat;
		}

		object IDeepCloneable.DeepClone() => DeepClone();
	}
}
