/*
 * Price validator that rejects only a zero amount, so both -1 and 1 pass, provided the base class
 * accepts the currency label.
 */
using System;

using FluentValidation;

using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.Validators
{
	public sealed class NonZeroPricePropertyValidator<T> : PricePropertyValidatorBase<T>
	{
		protected override Boolean IsAmountValid(Decimal amount)
		{
			return amount != 0m;
		}

		protected override string GetDefaultMessageTemplate(string errorCode)
		{
			return Resources.ValidationMessages.NonZeroNumber;
		}

		public override String Name { get; } = $"NonZeroPricePropertyValidator<{typeof(T)}>";
	}
}
