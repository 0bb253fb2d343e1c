/*
 * Validates a deposit receipt request context. The optional Print part goes through the shared
 * print-context validator. Request must be present and must pass the deposit request validator.
 */
using System.Diagnostics.CodeAnalysis;
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

public sealed class RegisterDepositReceiptRequestContextDTOValidator : FluentValidator<RegisterDepositReceiptRequestContextDTO>
{
    public static RegisterDepositReceiptRequestContextDTOValidator Intance { get; } = new RegisterDepositReceiptRequestContextDTOValidator();

    public RegisterDepositReceiptRequestContextDTOValidator()
    {
        // FluentValidation skips a child validator when the property is null, so a missing Print
        // passes.
        RuleFor(m => m.Print).SetValidator(RegisterReceiptPrintContextDTOValidator.Instance);
        RuleFor(m => m.Request).NotNull().SetValidator(RegisterDepositReceiptRequestDTOValidator.Instance);
    }
}
