/*
 * Foreign price validator that accepts any amount except zero, so negatives pass. The base class
 * still checks both currency labels and requires a positive exchange rate.
 */
using System;

using FluentValidation;

using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.Validators
{
	public sealed class NonZeroForeignPricePropertyValidator<T> : ForeignPricePropertyValidatorBase<T>
	{
		protected override Boolean IsAmountValid(Decimal amount)
		{
			return amount != 0m;
		}

		protected override string GetDefaultMessageTemplate(string errorCode)
		{
			return Resources.ValidationMessages.NonZeroNumber;
		}

		public override String Name { get; } = $"NonZeroForeignPricePropertyValidator<{typeof(T)}>";
	}
}
