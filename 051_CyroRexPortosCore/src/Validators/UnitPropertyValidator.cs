/*
 * Accepts a unit string of one to three characters and rejects null. The static IsValid is what
 * QuantityPropertyValidatorBase calls, and the message uses the same two length constants.
 */
using System;

using FluentValidation;
using FluentValidation.Validators;

namespace CyroRex.Portos.Core.Validators
{
	public sealed class UnitPropertyValidator<T> : PropertyValidator<T, string>
	{
		private const Byte MinUnitLength = 1;
		private const Byte MaxUnitLength = 3;

		public static Boolean IsValid(String value)
		{
			// For example "kg" and "pcs" pass, while "" and "kilo" fail.
			return value != null && (value.Length >= MinUnitLength && value.Length <= MaxUnitLength);
		}

		public override bool IsValid(ValidationContext<T> context, string value)
		{
			return IsValid(value);
		}

		protected override string GetDefaultMessageTemplate(string errorCode)
		{
			return String.Format(Resources.ValidationMessages.LengthFormat, MinUnitLength, MaxUnitLength);
		}

		public override string Name { get; } = $"UnitPropertyValidator<{typeof(T)}>";
	}
}
