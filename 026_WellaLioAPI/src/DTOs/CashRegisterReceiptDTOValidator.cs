/*
 * Adds cash register rules on top of the shared receipt checks: rounding amount, item count and
 * per-item rules, at most 499 payments with per-payment rules, and payments that cover the items
 * total plus rounding. Each rule that reads a list is guarded against null, by Cascade Stop for
 * items and by When conditions for payments.
 */
using FluentValidation;
using WellaLio.API.Validators;
using WellaLio.Resources;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace WellaLio.API.DTOs;

public sealed class CashRegisterReceiptDTOValidator : ReceiptBaseDTOValidator<CashRegisterReceiptDTO>
{
    public static CashRegisterReceiptDTOValidator Instance { get; } = new();

    public CashRegisterReceiptDTOValidator()
    {
        // The message states the range as -0.04 to 0.04 with current-culture decimals; the check
        // itself lives in RoundingAmount.IsValid.
        RuleFor(m => m.RoundingAmount)
            .Must(RoundingAmount.IsValid)
            .WithMessage(string.Format(CultureInfo.CurrentCulture, ValidationMessages.RoundingAmountRangeFormat, -0.04m, 0.04m));

        // Items.
        RuleFor(m => m.Items)
            .ItemsCount();

        // Per-item rules are skipped for a null list, which ItemsCount already reports through
        // NotEmpty.
        When(m => m.Items != null, () =>
        {
            RuleForEach(m => m.Items)
                .SetValidator(ReceiptItemDTOValidator.Instance);
        });

        // Check payment count.
        RuleFor(m => m.Payments)
            .Must(m => m.Count < 500)
            .WithMessage(ValidationMessages.MaxPaymentsCountExceeded)
            .When(m => m.Payments != null && m.Payments.Count > 0);

        // Payments are optional: with a null or empty list, the per-payment rules here and the
        // coverage rule after them do not run. Otherwise payments must total at least items plus
        // rounding, e.g. items 100.00 with rounding -0.03 need payments of 99.97 or more.
        When(m => m.Payments != null && m.Payments.Count > 0, () =>
        {
            RuleForEach(m => m.Payments)
                .SetValidator(ReceiptPaymentDTOValidator.Instance);
        });

        // Check that total payment amount is above receipt amount.
        RuleFor(m => m.Payments)
            .Must((receipt, payments) => payments.GetTotalAmount() >= receipt.Items.GetTotalAmount() + receipt.RoundingAmount)
            .WithMessage(ValidationMessages.PaymentsTotalAmountMustBeAboveReceiptAmount)
            .When(m => m.Items != null && m.Payments != null && m.Payments.Count > 0);
    }
}

/// <summary>
/// Reusable rule extension: Cascade Stop makes a null or empty list fail NotEmpty only, so Must
/// never reads Count on null; lists of up to 500 items pass.
/// </summary>
internal static class Validators
{
    internal static IRuleBuilderOptions<T, IList<ReceiptItemDTO>> ItemsCount<T>(this IRuleBuilderInitial<T, IList<ReceiptItemDTO>> ruleBuilder) =>
        ruleBuilder
            .Cascade(CascadeMode.Stop)
            .NotEmpty()
            .Must(x => x.Count <= 500)
            .WithMessage(ValidationMessages.MaxItemsCountExceeded);
}
