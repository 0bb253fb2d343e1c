/*
 * FluentValidation rules for a receipt payment: Name must be present and 1 to 255 characters long,
 * and Amount must pass Amount.IsValid. Instance is a shared ready-made validator.
 */
using FluentValidation;
using WellaLio.API.DTOs;
using WellaLio.Validation;
namespace WellaLio.API.Validators;

public sealed class ReceiptPaymentDTOValidator : FluentValidator<ReceiptPaymentDTO>
{
    public static ReceiptPaymentDTOValidator Instance { get; } = new ReceiptPaymentDTOValidator();

    public ReceiptPaymentDTOValidator()
    {
        RuleFor(m => m.Name)
            .NotNull()
            .MinimumLength(1)
            .MaximumLength(255);
        RuleFor(m => m.Amount)
            .Must(Amount.IsValid);
    }
}
