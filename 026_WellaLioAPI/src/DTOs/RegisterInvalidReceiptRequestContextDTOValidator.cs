/*
 * Checks an invalid-receipt request context the same way as the other receipt kinds. The print
 * context is optional, and the request is required and checked by its type-specific validator.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

public sealed class RegisterInvalidReceiptRequestContextDTOValidator : FluentValidator<RegisterInvalidReceiptRequestContextDTO>
{
    public static RegisterInvalidReceiptRequestContextDTOValidator Intance { get; } = new();

    public RegisterInvalidReceiptRequestContextDTOValidator()
    {
        _ = RuleFor(m => m.Print)
            .SetValidator(RegisterReceiptPrintContextDTOValidator.Instance);

        _ = RuleFor(m => m.Request)
            .NotNull()
            .SetValidator(RegisterInvalidReceiptRequestDTOValidator.Instance);
    }
}
