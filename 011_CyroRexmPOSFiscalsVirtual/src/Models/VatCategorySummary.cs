/*
 * One VAT category's gross amount, starting at zero in the given currency; VAT is computed from it
 * using the rate, and the base is the amount minus that VAT.
 */
using CyroRex.mPOS.Core.Helpers;
using System;

namespace CyroRex.mPOS.Fiscals.Virtual.Models
{
	internal class VatCategorySummary
	{
		public VatCategorySummary(byte category, byte rate, string currencyLabel)
		{
			ByteExtensions.ThrowIfIsNotValidVatCategory(category);
			ByteExtensions.ThrowIfIsNotValidVatRate(rate);

			Category = category;
			Rate = rate;
			Amount = Math.Money.CreateZero(currencyLabel);
		}
		public byte Category { get; }
		public byte Rate { get; }
		public Math.Money Vat => VATHelper.GetVATFromAmount(Amount, Rate);
		public Math.Money Base => Amount - Vat;
		public Math.Money Amount { get; set; }
	}
}
