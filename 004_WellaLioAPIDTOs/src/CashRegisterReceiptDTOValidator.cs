/*
 * Validates a cash register receipt DTO on top of the shared receipt rules. The optional customer,
 * the rounding amount, the items and the payments each get their own rules. A final rule ties the
 * payment total to the item total plus rounding. One shared validator is exposed through Instance.
 */
using System.Globalization;
using FluentValidation;
using WellaLio.API.Validators;
using WellaLio.Resources;

namespace WellaLio.API.DTOs;

/// <summary>
/// Validátor dát <see cref="CashRegisterReceiptDTO"/>.
/// </summary>
public sealed class CashRegisterReceiptDTOValidator : ReceiptBaseDTOValidator<CashRegisterReceiptDTO>
{
    /// <summary>
    /// Inštancia validátora.
    /// </summary>
    public static CashRegisterReceiptDTOValidator Instance { get; } = new CashRegisterReceiptDTOValidator();

    /// <summary>
    /// Vytvára novú inštanciu triedy <see cref="CashRegisterReceiptDTOValidator"/>.
    /// </summary>
    public CashRegisterReceiptDTOValidator()
    {
        RuleFor(m => m.Customer)
            .SetValidator(m => CustomerDTOValidator.Instance)
            .When(m => m.Customer != null);
        // The error message shows the range -0.04 to 0.04, formatted for the current culture.
        RuleFor(m => m.RoundingAmount)
            .Must(RoundingAmount.IsValid)
            .WithMessage(string.Format(CultureInfo.CurrentCulture, ValidationMessages.RoundingAmountRangeFormat, -0.04m, 0.04m));
        base.RuleFor(m => m.Items).ItemsCount();
        RuleForEach(m => m.Items)
            .SetValidator(ReceiptItemDTOValidator.Instance)
            .When(m => m.Items != null);
        // The limit is strict: 499 payments pass and 500 fail. Null or empty payment lists skip
        // this rule and the per-payment check below.
        RuleFor(m => m.Payments)
            .Must(m => m.Count < 500)
            .WithMessage(ValidationMessages.MaxPaymentsCountExceeded)
            .When(m => m.Payments != null && m.Payments.Count > 0);
        RuleForEach(m => m.Payments)
            .SetValidator(ReceiptPaymentDTOValidator.Instance)
            .When(m => m.Payments != null && m.Payments.Count > 0);

        // Example: items totalling 10.00 with rounding -0.02 need payments of at least 9.98. The
        // rule is skipped when items are null or payments are absent or empty.
        RuleFor(m => m.Payments)
            .Must((receipt, payments) => payments.GetTotalAmount() >= receipt.Items.GetTotalAmount() + receipt.RoundingAmount)
            .WithMessage(ValidationMessages.PaymentsTotalAmountMustBeAboveReceiptAmount)
            .When(m => m.Items != null && m.Payments != null && m.Payments.Count > 0);
    }
}
