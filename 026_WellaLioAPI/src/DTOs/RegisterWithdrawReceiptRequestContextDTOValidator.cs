/*
 * Validates a withdraw receipt request context. Print, when present, goes through the shared print
 * validator. Request must be present and must pass the withdraw request validator.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

public sealed class RegisterWithdrawReceiptRequestContextDTOValidator : FluentValidator<RegisterWithdrawReceiptRequestContextDTO>
{
    public static RegisterWithdrawReceiptRequestContextDTOValidator Intance { get; } = new RegisterWithdrawReceiptRequestContextDTOValidator();

    public RegisterWithdrawReceiptRequestContextDTOValidator()
    {
        RuleFor(m => m.Print).SetValidator(RegisterReceiptPrintContextDTOValidator.Instance);
        RuleFor(m => m.Request).NotNull().SetValidator(RegisterWithdrawReceiptRequestDTOValidator.Instance);
    }
}
