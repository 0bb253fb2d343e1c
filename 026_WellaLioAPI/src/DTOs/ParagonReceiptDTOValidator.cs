/*
 * Adds paragon-specific rules on top of the shared receipt validation: paragon number, item count
 * and each item, rounding amount, payment count, each payment and the payment total.
 */
using System.Globalization;
using FluentValidation;
using WellaLio.API.Validators;
using WellaLio.Resources;

namespace WellaLio.API.DTOs;

public sealed class ParagonReceiptDTOValidator : ReceiptBaseDTOValidator<ParagonReceiptDTO>
{
	public ParagonReceiptDTOValidator()
		: base()
	{
		RuleFor(m => m.ParagonNumber)
			.Must(ParagonNumber.IsValid);

		Validators.ItemsCount(RuleFor(m => m.Items));

		RuleForEach(m => m.Items)
			.SetValidator(ReceiptItemDTOValidator.Instance)
			.When(m => m.Items != null);

		RuleFor(m => m.RoundingAmount)
			.Must(RoundingAmount.IsValid)
			.WithMessage(string.Format(CultureInfo.CurrentCulture, ValidationMessages.RoundingAmountRangeFormat, -0.04m, 0.04m));

		// The payment rules run only for a non-empty list, so null or empty Payments pass; at most
		// 499 payments are accepted.
		RuleFor(m => m.Payments)
			.Must(m => m.Count < 500)
			.WithMessage(ValidationMessages.MaxPaymentsCountExceeded)
			.When(m => m.Payments != null && m.Payments.Count > 0);

		RuleForEach(m => m.Payments)
			.SetValidator(ReceiptPaymentDTOValidator.Instance)
			.When(m => m.Payments != null && m.Payments.Count > 0);

		// Payments must cover the items plus rounding: items totalling 10.00 with rounding -0.02
		// need payments of at least 9.98.
		RuleFor(m => m.Payments)
			.Must((receipt, payments) => payments.GetTotalAmount() >= (receipt.Items!.GetTotalAmount() + receipt.RoundingAmount))
			.WithMessage(ValidationMessages.PaymentsTotalAmountMustBeAboveReceiptAmount)
			.When(m => m.Items != null && m.Payments != null && m.Payments.Count > 0);
	}

	public static new ParagonReceiptDTOValidator Instance { get; } = new ParagonReceiptDTOValidator();
}
