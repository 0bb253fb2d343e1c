using FluentValidation;
using CyroRex.mPOS.Core.Models;
using CyroRex.mPOS.Core.Resources;

namespace CyroRex.mPOS.Core.Validators
{
	/// <summary>
	/// Performs validation of <see cref="PaymentType"/>.
	/// </summary>
	public sealed class PaymentTypeValidator : BaseFluentValidator<PaymentType>
	{
		#region Ctor

		/// <summary>
		/// Initializes a new instance of the <see cref="PaymentTypeValidator"/> class.
		/// </summary>
		public PaymentTypeValidator() : base()
		{
			// Number is checked by a shared property validator, so its range and message come from
			// PaymentTypeNumberPropertyValidator, not from this class.
			RuleFor(pt => pt.Number)
				.SetValidator(new PaymentTypeNumberPropertyValidator());

			RuleFor(pt => pt.Description)
				.NotEmpty()
					.WithMessage(ValidationMessages.NotEmpty);
		}

		#endregion
	}
}
