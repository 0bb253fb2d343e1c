/*
 * Validates a receipt payment DTO. The name must be non-null and 1 to 255 characters long. The
 * amount must pass Amount.IsValid.
 */
using FluentValidation;
using WellaLio.API.DTOs;
using WellaLio.Validation;

namespace WellaLio.API.Validators
{
	public sealed class ReceiptPaymentDTOValidator : FluentValidator<ReceiptPaymentDTO>
	{
		public ReceiptPaymentDTOValidator()
		{
			// NotNull runs first under Stop cascade, so the length rules never see null; an empty
			// string fails MinimumLength(1).
			this.RuleFor(m => m.Name)
				.Cascade(CascadeMode.Stop)
					.NotNull()
					.MinimumLength(1)
					.MaximumLength(255);

			this.RuleFor(m => m.Amount)
				.Cascade(CascadeMode.Stop)
					.Must(Amount.IsValid);
		}

		public static ReceiptPaymentDTOValidator Instance { get; } = new ReceiptPaymentDTOValidator();
	}
}
