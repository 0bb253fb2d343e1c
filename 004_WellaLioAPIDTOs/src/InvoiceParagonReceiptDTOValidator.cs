/*
 * Validates an invoice-paragon receipt DTO with FluentValidation rules added on top of the shared
 * receipt-base rules. Invoice number, paragon number, amount and rounding amount each pass through
 * their own IsValid check, and an attached customer goes through the customer validator. The
 * payment list is checked for size, for each entry, and for a total that covers the amount plus
 * rounding. Every payment rule is skipped when Payments is null or empty, so a receipt without
 * payments passes them.
 */
using FluentValidation;
using WellaLio.API.Validators;
using WellaLio.StatusCodes;
using WellaLio.Validation;
using WellaLio.Validation.Extensions;
using Resources = WellaLio.Resources.ValidationMessages;

namespace WellaLio.API.DTOs;

public sealed class InvoiceParagonReceiptDTOValidator
    : ReceiptBaseDTOValidator<InvoiceParagonReceiptDTO>
{
    public static readonly InvoiceParagonReceiptDTOValidator Instance = new();

    public InvoiceParagonReceiptDTOValidator()
    {
        RuleFor(m => m.InvoiceNumber).Cascade(CascadeMode.Stop).NotNull()
            .Must(InvoiceNumber.IsValid);

        RuleFor(m => m.ParagonNumber).Must(ParagonNumber.IsValid);
        RuleFor(m => m.Amount).Must(Amount.IsValid);
        RuleFor(m => m.RoundingAmount).Must(RoundingAmount.IsValid)
            .WithMessage(string.Format(
                Resources.RoundingAmountRangeFormat, -0.04m, 0.04m));

        RuleFor(m => m.Customer).SetValidator(_ => CustomerDTOValidator.Instance).When(m => m.Customer != null);

        // Count < 500 allows at most 499 payments.
        RuleFor(m => m.Payments)
            .Must(m => m.Count < 500).WithMessage(Resources.MaxPaymentsCountExceeded)
            .When(m => m.Payments != null && m.Payments.Count > 0);

        RuleForEach(m => m.Payments).SetValidator(ReceiptPaymentDTOValidator.Instance)
            .When(m => m.Payments != null && m.Payments.Count > 0);

        RuleFor(m => m.Payments)
            .Must((receipt, payments) => payments.GetTotalAmount() >= receipt.Amount + receipt.RoundingAmount)
            .WithMessage(Resources.PaymentsTotalAmountMustBeAboveReceiptAmount)
            .When(m => m.Payments != null && m.Payments.Count > 0);
    }
}
