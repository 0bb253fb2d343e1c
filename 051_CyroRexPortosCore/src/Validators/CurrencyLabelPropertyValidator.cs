/*
 * Accepts a non-null currency label of one to three characters. The static IsValid lets the price
 * validators reuse this check without a validation context.
 */
using System;

using FluentValidation;
using FluentValidation.Validators;

namespace CyroRex.Portos.Core.Validators
{
	public sealed class CurrencyLabelPropertyValidator<T> : PropertyValidator<T, string>
	{
		public const Int32 MinLabelLength = 1;
		public const Int32 MaxLabelLength = 3;

		public override String Name { get; } = $"CurrencyLabelPropertyValidator<{typeof(T)}>";

		public override Boolean IsValid(ValidationContext<T> context, String value)
		{
			return IsValid(value);
		}

		public static Boolean IsValid(String value)
		{
			// For example "EUR" passes, while "" and "EURO" fail.
			return value != null && value.Length >= MinLabelLength && value.Length <= MaxLabelLength;
		}
	}
}
