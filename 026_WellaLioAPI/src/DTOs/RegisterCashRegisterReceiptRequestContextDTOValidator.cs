/*
 * Validates a cash-register request context. The print part is checked by the shared print-context
 * validator only when present. The request part must be non-null and then passes through its own
 * validator.
 */
using FluentValidation;

using WellaLio.Validation;

namespace WellaLio.API.DTOs;

public sealed class RegisterCashRegisterReceiptRequestContextDTOValidator : FluentValidator<RegisterCashRegisterReceiptRequestContextDTO>
{
    public static RegisterCashRegisterReceiptRequestContextDTOValidator Intance { get; } = new();

    public RegisterCashRegisterReceiptRequestContextDTOValidator()
    {
        // There is no NotNull here, so a missing print context is accepted; FluentValidation does
        // not run a child validator on a null value.
        _ = RuleFor(m => m.Print)
            .SetValidator(RegisterReceiptPrintContextDTOValidator.Instance);

        _ = RuleFor(m => m.Request)
            .NotNull()
            .SetValidator(RegisterCashRegisterReceiptRequestDTOValidator.Instance);
    }
}
