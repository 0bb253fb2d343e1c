/*
 * Adds a rule to the inherited ExternalId rule: Data must be present and must pass the deposit
 * receipt validator. Instance holds one shared copy of the validator.
 */
using FluentValidation;

namespace WellaLio.API.DTOs;

public sealed class RegisterDepositReceiptRequestDTOValidator : RegisterReceiptRequestDTOValidator<RegisterDepositReceiptRequestDTO>
{
    public static RegisterDepositReceiptRequestDTOValidator Instance { get; } = new RegisterDepositReceiptRequestDTOValidator();

    public RegisterDepositReceiptRequestDTOValidator()
    {
        RuleFor(m => m.Data).NotNull().SetValidator(DepositReceiptDTOValidator.Instance);
    }
}
