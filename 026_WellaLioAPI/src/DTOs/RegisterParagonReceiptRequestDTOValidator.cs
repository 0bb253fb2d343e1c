/*
 * Adds to the base request rules that Data must be set and must pass the paragon receipt DTO
 * validator.
 */
using FluentValidation;

namespace WellaLio.API.DTOs;

public sealed class RegisterParagonReceiptRequestDTOValidator : RegisterReceiptRequestDTOValidator<RegisterParagonReceiptRequestDTO>
{
    public static RegisterParagonReceiptRequestDTOValidator Instance { get; } = new();

    public RegisterParagonReceiptRequestDTOValidator()
    {
        _ = RuleFor(m => m.Data)
            .NotNull()
            .SetValidator(ParagonReceiptDTOValidator.Instance);
    }
}
