/*
 * Accepts a byte property from 1 to 10 inclusive.
 */
using FluentValidation.Validators;

using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
	public sealed class PaymentTypeNumberPropertyValidator : PropertyValidator
	{
		private const byte MinPaymentTypeNumber = 1;
		private const byte MaxPaymentTypeNumber = 10;

		public PaymentTypeNumberPropertyValidator()
			: base(string.Format(ValidationMessages.InclusiveRangeFormat, MinPaymentTypeNumber, MaxPaymentTypeNumber))
		{
		}

		protected override bool IsValid(PropertyValidatorContext context)
		{
			// Only a boxed byte matches, so the same number as an int, or null, fails: 5 as a byte
			// passes, while 5 as an int does not.
			if (context.PropertyValue is byte paymentTypeNumber)
			{
				return paymentTypeNumber >= MinPaymentTypeNumber && paymentTypeNumber <= MaxPaymentTypeNumber;
			}
			else
			{
				return false;
			}
		}
	}
}
