/*
 * Validates the untyped context. Print and Request each go through their shared validator. Neither
 * rule requires a value, so a null property skips its child validator.
 */
using FluentValidation;

namespace WellaLio.API.DTOs;

public sealed class RegisterReceiptRequestContextDTOValidator : WellaLio.Validation.FluentValidator<RegisterReceiptRequestContextDTO>
{
    public RegisterReceiptRequestContextDTOValidator()
    {
        RuleFor(m => m.Print).SetValidator(RegisterReceiptPrintContextDTOValidator.Instance);
        RuleFor(m => m.Request).SetValidator(RegisterRequestDTOValidator.Instance);
    }
}
