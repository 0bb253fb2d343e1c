/*
 * Validates an invalid receipt DTO with the same item, rounding and payment rules as a cash
 * register receipt, but without the customer check. One shared validator is exposed through
 * Instance.
 */
using System.Globalization;
using FluentValidation;
using WellaLio.API.Validators;
using WellaLio.Resources;

namespace WellaLio.API.DTOs;

/// <summary>
/// Validátor dát <see cref="InvalidReceiptDTO"/>.
/// </summary>
public sealed class InvalidReceiptDTOValidator : ReceiptBaseDTOValidator<InvalidReceiptDTO>
{
    /// <summary>
    /// Inštancia validátora.
    /// </summary>
    public static InvalidReceiptDTOValidator Instance { get; } = new InvalidReceiptDTOValidator();

    /// <summary>
    /// Vytvára novú inštanciu triedy <see cref="InvalidReceiptDTOValidator"/>.
    /// </summary>
    public InvalidReceiptDTOValidator()
    {
        base.RuleFor(m => m.Items).ItemsCount();
        RuleForEach(m => m.Items)
            .SetValidator(ReceiptItemDTOValidator.Instance)
            .When(m => m.Items != null);
        // The message states the allowed range as -0.04 to 0.04, formatted for the current
        // culture.
        RuleFor(m => m.RoundingAmount)
            .Must(RoundingAmount.IsValid)
            .WithMessage(string.Format(CultureInfo.CurrentCulture, ValidationMessages.RoundingAmountRangeFormat, -0.04m, 0.04m));
        // Fewer than 500 payments pass. The rule is skipped when payments are null or empty, and
        // so is the per-payment check below.
        RuleFor(m => m.Payments)
            .Must(m => m.Count < 500)
            .WithMessage(ValidationMessages.MaxPaymentsCountExceeded)
            .When(m => m.Payments != null && m.Payments.Count > 0);
        RuleForEach(m => m.Payments)
            .SetValidator(ReceiptPaymentDTOValidator.Instance)
            .When(m => m.Payments != null && m.Payments.Count > 0);

        // Payments must cover the items plus rounding: items of 20.00 with rounding 0.03 need at
        // least 20.03 in payments.
        RuleFor(m => m.Payments)
            .Must((receipt, payments) => payments.GetTotalAmount() >= receipt.Items.GetTotalAmount() + receipt.RoundingAmount)
            .WithMessage(ValidationMessages.PaymentsTotalAmountMustBeAboveReceiptAmount)
            .When(m => m.Items != null && m.Payments != null && m.Payments.Count > 0);
    }
}
