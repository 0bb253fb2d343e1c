/*
 * Extends the base request rules so that Data is required and is checked by the invalid-receipt
 * DTO validator.
 */
using FluentValidation;

namespace WellaLio.API.DTOs;

public sealed class RegisterInvalidReceiptRequestDTOValidator : RegisterReceiptRequestDTOValidator<RegisterInvalidReceiptRequestDTO>
{
    public static RegisterInvalidReceiptRequestDTOValidator Instance { get; } = new();

    public RegisterInvalidReceiptRequestDTOValidator()
    {
        _ = RuleFor(m => m.Data)
            .NotNull()
            .SetValidator(InvalidReceiptDTOValidator.Instance);
    }
}
