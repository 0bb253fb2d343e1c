/*
 * Quantity check that passes when the amount lies between two bounds fixed at construction, both
 * included. The unit check comes from QuantityPropertyValidatorBase.
 */
using System;

using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
	public sealed class InclusiveBetweenQuantityPropertyValidator : QuantityPropertyValidatorBase
	{
		private readonly decimal from;
		private readonly decimal to;

		public InclusiveBetweenQuantityPropertyValidator(decimal from, decimal to)
			: base(ValidationMessages.InclusiveRangeFormat.FormatWith(from, to))
		{
			// Reversed bounds throw at construction. Equal bounds are allowed and accept exactly
			// that one amount.
			if (from > to)
			{
				throw new ArgumentException(ValidationMessages.ParamValueMustBeLowerThanParamValueFormat.FormatWith(nameof(from), nameof(to)),
					nameof(from));
			}

			this.from = from;
			this.to = to;
		}

		protected override bool IsAmountValid(decimal amount)
		{
			return amount >= from && amount <= to;
		}
	}
}
