/*
 * Immutable value snapshot of a VAT category and rate, taken from any IVatInfo.
 */
using System;
using CyroRex.Data;

namespace CyroRex.mPOS.Core.Models
{
	public struct VatInfo : IVatInfo
	{
		public VatInfo(byte category, byte rate)
		{
			this.Category = category;
			this.Rate = rate;
		}

		public byte Category { get; }

		public byte Rate { get; }

		/// <summary>
		/// Routes through the interface overload, so a null Vat throws ArgumentNullException there.
		/// </summary>
		public static VatInfo Create(Vat vat)
		{
			return Create((IVatInfo)vat);
		}

		public static VatInfo Create(IVatInfo vatInfo)
		{
			if (vatInfo is null)
			{
				throw new ArgumentNullException(nameof(vatInfo));
			}

			return new VatInfo(vatInfo.Category, vatInfo.Rate);
		}

		public override string ToString()
		{
			return $"Category: {Category}, Rate: {Rate}";
		}
	}
}
