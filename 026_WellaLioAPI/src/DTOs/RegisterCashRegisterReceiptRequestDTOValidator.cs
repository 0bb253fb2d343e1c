/*
 * Adds one cash-register rule to the shared request rules: Data must be present and must pass the
 * cash-register receipt validator.
 */
using FluentValidation;

namespace WellaLio.API.DTOs;

public sealed class RegisterCashRegisterReceiptRequestDTOValidator : RegisterReceiptRequestDTOValidator<RegisterCashRegisterReceiptRequestDTO>
{
    public static RegisterCashRegisterReceiptRequestDTOValidator Instance { get; } = new();

    public RegisterCashRegisterReceiptRequestDTOValidator()
    {
        _ = RuleFor(m => m.Data)
            .NotNull()
            .SetValidator(CashRegisterReceiptDTOValidator.Instance);
    }
}
