/*
 * Validates a paragon request context. A missing print context is left unchecked, while the
 * request must be present and must also pass the paragon request validator.
 */
using FluentValidation;

using WellaLio.Validation;

namespace WellaLio.API.DTOs;

public sealed class RegisterParagonReceiptRequestContextDTOValidator : FluentValidator<RegisterParagonReceiptRequestContextDTO>
{
    public static RegisterParagonReceiptRequestContextDTOValidator Intance { get; } = new();

    public RegisterParagonReceiptRequestContextDTOValidator()
    {
        _ = RuleFor(m => m.Print)
            .SetValidator(RegisterReceiptPrintContextDTOValidator.Instance);

        _ = RuleFor(m => m.Request)
            .NotNull()
            .SetValidator(RegisterParagonReceiptRequestDTOValidator.Instance);
    }
}
