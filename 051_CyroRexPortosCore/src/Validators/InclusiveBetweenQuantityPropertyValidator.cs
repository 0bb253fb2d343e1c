/*
 * Quantity validator that accepts amounts in a closed range fixed at construction; the base class
 * still checks the unit, and the failure message shows the same bounds.
 */
using System;

using CyroRex.Common.Extensions;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.Validators
{
	public sealed class InclusiveBetweenQuantityPropertyValidator<T> : QuantityPropertyValidatorBase<T>
	{
		private readonly Decimal from;
		private readonly Decimal to;

		public override String Name { get; } = $"InclusiveBetweenQuantityPropertyValidator<{typeof(T)}>";

		public InclusiveBetweenQuantityPropertyValidator(Decimal from, Decimal to)
		{
			// Equal bounds are allowed and accept only that one amount; a from greater than to
			// throws here, before the validator can be used.
			if (from > to)
				throw new ArgumentException(Resources.ValidationMessages.ParamValueMustBeLowerThanParamValueFormat.FormatWith("from", "to"), nameof(from));

			this.from = from;
			this.to = to;
		}

		protected override Boolean IsAmountValid(Decimal amount)
		{
			// With from 1 and to 5, amounts 1 and 5 pass and 5.01 fails.
			return amount >= from && amount <= to;
		}

		protected override String GetDefaultMessageTemplate(string errorCode)
		{
			return Resources.ValidationMessages.InclusiveRangeFormat.FormatWith(from, to);
		}
	}
}
