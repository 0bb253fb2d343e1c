/*
 * Accepts a payment type number from 1 to 10 inclusive. The static IsValid allows the same check
 * outside FluentValidation, and the message is built from the same two constants the check uses.
 */
using System;

using FluentValidation;
using FluentValidation.Validators;

namespace CyroRex.Portos.Core.Validators
{
	public sealed class PaymentTypeNumberPropertyValidator<T> : PropertyValidator<T, Byte>
	{
		private const Byte MinPaymentTypeNumber = 1;
		private const Byte MaxPaymentTypeNumber = 10;

		public static Boolean IsValid(Byte value)
		{
			// Because the value is a Byte, 0 and every value from 11 to 255 fail.
			return value >= MinPaymentTypeNumber && value <= MaxPaymentTypeNumber;
		}

		public override Boolean IsValid(ValidationContext<T> context, Byte value)
		{
			return IsValid(value);
		}

		protected override string GetDefaultMessageTemplate(string errorCode)
		{
			return String.Format(Resources.ValidationMessages.InclusiveRangeFormat, MinPaymentTypeNumber, MaxPaymentTypeNumber);
		}

		public override String Name { get; } = $"PaymentTypeNumberPropertyValidator<{typeof(T)}>";
	}
}
