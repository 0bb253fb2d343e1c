/*
 * Income recorded under one VAT category and rate, holding the total amount and its VAT portion as
 * Money and checked by a shared VatIncomeValidator. Property setters go through SetValue, while
 * the full constructor and DeepClone write the backing fields directly. Equality covers all four
 * stored values and the hash combines the same four. The amount without VAT is computed on each
 * read; for example, a total of 120 with 20 VAT gives 100.
 */
using System;
using CyroRex.Data;
using CyroRex.Math;
using CyroRex.mPOS.Core.Helpers;
using CyroRex.mPOS.Core.Validators;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class VatIncome : DomainObject, IDeepCloneable<VatIncome>
	{
		private static readonly VatIncomeValidator validator = new VatIncomeValidator();

		private byte vatCategory;
		private byte vatRate;
		private Money totalAmount;
		private Money vatAmount;

		public VatIncome()
			: base(validator)
		{
		}

		public VatIncome(byte vatCategory, byte vatRate, Money totalAmount, Money vatAmount)
			: this()
		{
			this.vatCategory = vatCategory;
			this.vatRate = vatRate;
			this.totalAmount = totalAmount;
			this.vatAmount = vatAmount;
		}

		public byte VATCategory
		{
			get => this.vatCategory;
			set => this.SetValue(ref this.vatCategory, value, nameof(VATCategory));
		}

		public byte VATRate
		{
			get => this.vatRate;
			set => this.SetValue(ref this.vatRate, value, nameof(VATRate));
		}

		public Money TotalAmount
		{
			get => this.totalAmount;
			set => this.SetValue(ref this.totalAmount, value, nameof(TotalAmount));
		}

		public Money VATAmount
		{
			get => this.vatAmount;
			set => this.SetValue(ref this.vatAmount, value, nameof(VATAmount));
		}

		/// <summary>
		/// Gets total amount without VAT.
		/// (<see cref="TotalAmount"/> subtract <see cref="VATAmount"/>).
		/// </summary>
		public Money TotalAmountWithoutVat => this.TotalAmount - this.VATAmount;

		#region IDeepCloneable

		/// <summary>
		/// Copies the four values into the backing fields, so the clone compares equal to the
		/// source.
		/// </summary>
		public VatIncome DeepClone()
		{
			return new VatIncome()
			{
				vatCategory = this.VATCategory,
				vatRate = this.VATRate,
				totalAmount = this.TotalAmount,
				vatAmount = this.VATAmount,
			};
		}

		object IDeepCloneable.DeepClone()
		{
			return this.DeepClone();
		}

		#endregion

		#region Equality

		public override bool Equals(object obj)
		{
			return this.Equals(obj as VatIncome);
		}

		public bool Equals(VatIncome other)
		{
			if (ReferenceEquals(this, other)) { return true; }

			// Amounts compare through Money's == operator, so the same category and rate with VAT
			// of 20 versus 21 makes two incomes unequal.
			return other is object &&
				   VATCategory == other.VATCategory &&
				   VATRate == other.VATRate &&
				   VATAmount == other.VATAmount &&
				   TotalAmount == other.TotalAmount;
		}

		/// <summary>
		/// Uses the same four fields as Equals in a fixed order, so equal incomes share a hash.
		/// </summary>
		public override int GetHashCode()
		{
			const int p = 16777619;

			unchecked
			{
				var hash = (int)2166136261 * p;
				hash = (hash ^ VATCategory.GetHashCode()) * p;
				hash = (hash ^ VATRate.GetHashCode()) * p;
				hash = (hash ^ VATAmount.GetHashCode()) * p;
				hash = hash ^ TotalAmount.GetHashCode();
				return hash;
			}
		}

		/// <summary>
		/// Two nulls are equal and a single null is not; otherwise Equals decides.
		/// </summary>
		public static bool operator ==(VatIncome item1, VatIncome item2)
		{
			if (ReferenceEquals(item1, item2)) { return true; }
			if (item1 is null || item2 is null) { return false; }

			return item1.Equals(item2);
		}

		public static bool operator !=(VatIncome item1, VatIncome item2)
		{
			return !(item1 == item2);
		}

		#endregion
	}
}
