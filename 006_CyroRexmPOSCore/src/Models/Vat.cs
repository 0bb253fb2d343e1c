/*
 * VAT category paired with its rate, as a versioned model keyed by category and checked by one
 * shared VatValidator. Equality and the hash cover both category and rate, while GetId returns
 * only the category.
 */
using System.ComponentModel.DataAnnotations;
using CyroRex.Data;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Validators;
using CyroRex.Validation;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class Vat : VersionableModel<byte>, IDeepCloneable<Vat>, IVatInfo, IModel<string>
	{
		private static readonly VatValidator validator = new VatValidator();

		private byte category;
		private byte rate;

		public Vat()
			: base(validator)
		{
		}

		/// <summary>
		/// Writes the backing fields directly, so SetValue is not called for these initial values.
		/// </summary>
		public Vat(byte category, byte rate)
			: this()
		{
			this.category = category;
			this.rate = rate;
		}

		[Key]
		public byte Category
		{
			get => this.category;
			set => this.SetValue(ref this.category, value, nameof(Category));
		}

		public byte Rate
		{
			get => this.rate;
			set => this.SetValue(ref this.rate, value, nameof(Rate));
		}

		#region Equatable, Equatable<VAT>

		public override bool Equals(object obj)
		{
			return this.Equals(obj as Vat);
		}

		public bool Equals(Vat other)
		{
			if (ReferenceEquals(this, other)) { return true; }

			return other is object &&
				   Category == other.Category &&
				   Rate == other.Rate;
		}

		/// <summary>
		/// Combines Category and then Rate, the same two fields Equals compares, so equal VATs hash
		/// alike.
		/// </summary>
		public override int GetHashCode()
		{
			return (((unchecked((int)2166136261 * 16777619)) ^ Category) * 16777619)
				^ Rate;
		}

		#endregion

		public override byte GetId()
		{
			return Category;
		}

		public override string ToString()
		{
			return $"Category: {Category}, Rate: {Rate}";
		}

		#region IDeepCloneable

		/// <summary>
		/// Copies the fields directly and then the version, so the clone matches the source under
		/// Equals and also carries its version.
		/// </summary>
		public Vat DeepClone()
		{
			var result = new Vat()
			{
				category = this.category,
				rate = this.rate,
			};
			result.SetVersionFrom(this);

			return result;
		}

		object IDeepCloneable.DeepClone()
		{
			return this.DeepClone();
		}

		#endregion

		#region IModel

		/// <summary>
		/// The string id is the category in decimal, so category 3 gives "3".
		/// </summary>
		string IModel<string>.GetId()
		{
			return GetId().ToString();
		}

		#endregion
	}
}
