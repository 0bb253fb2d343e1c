/*
 * Validates an invoice-paragon receipt DTO: it checks the invoice and paragon numbers and the
 * amounts, then checks the payments only when at least one is present. For payments, the count
 * must be under 500, each payment must pass its own validator, and their total must cover the
 * amount plus the rounding.
 */
using System.Collections.Generic;
using System.Globalization;
using FluentValidation;
using Newtonsoft.Json;
using WellaLio.API.Validators;
using WellaLio.Resources;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

public sealed class InvoiceParagonReceiptDTOValidator : ReceiptBaseDTOValidator<InvoiceParagonReceiptDTO>
{
    public static readonly InvoiceParagonReceiptDTOValidator Instance = new();

    public InvoiceParagonReceiptDTOValidator()
    {
        // Stop cascade means a null number fails once, without running later checks; the message
        // applies only to the whitespace check.
        RuleFor(m => m.InvoiceNumber)
            .Cascade(CascadeMode.Stop)
            .NotNull()
            .Must(InvoiceNumber.IsValid)
            .Must(invoiceNumber => !string.IsNullOrWhiteSpace(invoiceNumber))
            .WithMessage(ValidationMessages.InvoiceNumberMustNotBeWhiteSpace);

        RuleFor(m => m.ParagonNumber)
            .Must(ParagonNumber.IsValid);

        RuleFor(m => m.Amount)
            .Must(Amount.IsValid);

        // The message is formatted once, at construction, using the culture current at that time.
        RuleFor(m => m.RoundingAmount)
            .Must(RoundingAmount.IsValid)
            .WithMessage(string.Format(CultureInfo.CurrentCulture, ValidationMessages.RoundingAmountRangeFormat,
                RoundingAmount.MinValue, RoundingAmount.MaxValue));

        // A null or empty list skips every payment rule, including the total check.
        When(m => m.Payments is { Count: > 0 }, () =>
        {
            // Must be after null check.
            RuleFor(m => m.Payments)
                .Must(m => m.Count < 500)
                .WithMessage(ValidationMessages.MaxPaymentsCountExceeded);

            // Example: Amount 100.00 with RoundingAmount -0.02 needs a payments total of at least
            // 99.98.
            RuleForEach(m => m.Payments)
                .SetValidator(ReceiptPaymentDTOValidator.Instance);

            // Must be after the "for each" validation rule because only then is the payments list
            // already validated for individual payments.
            RuleFor(m => m.Payments)
                .Must((receipt, payments) => payments.GetTotalAmount() >= (receipt.Amount + receipt.RoundingAmount))
                .WithMessage(ValidationMessages.PaymentsTotalAmountMustBeAboveReceiptAmount);
        });
    }
}
