/*
 * Validates a DiscountRate by delegating to DiscountRate.IsValid, and reports failures with a
 * message template filled from fixed arguments.
 */
using FluentValidation.Validators;

using CyroRex.Common.Extensions;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.Validators
{
	public class DiscountRatePropertyValidator<T> : PropertyValidator<T, DiscountRate>
	{
		public override bool IsValid(FluentValidation.ValidationContext<T> context, DiscountRate value)
		{
			return DiscountRate.IsValid(value);
		}

		protected override string GetDefaultMessageTemplate(string errorCode)
		{
			// The arguments 0, 100 and 2 are written here rather than read from DiscountRate, so a
			// change to DiscountRate.IsValid does not change this message.
			return Resources.ValidationMessages.InvalidDiscountRateFormat.FormatWith(0m, 100m, 2);
		}

		public override string Name { get; } = $"DiscountRatePropertyValidator<{typeof(T)}>";
	}
}
