/*
 * Extends the inherited ExternalId rule: Data must be present and must be valid under the withdraw
 * receipt validator. Instance holds a shared copy of the validator.
 */
using FluentValidation;

namespace WellaLio.API.DTOs;

public sealed class RegisterWithdrawReceiptRequestDTOValidator : RegisterReceiptRequestDTOValidator<RegisterWithdrawReceiptRequestDTO>
{
    public static RegisterWithdrawReceiptRequestDTOValidator Instance { get; } = new RegisterWithdrawReceiptRequestDTOValidator();

    public RegisterWithdrawReceiptRequestDTOValidator()
    {
        RuleFor(m => m.Data).NotNull().SetValidator(WithdrawReceiptDTOValidator.Instance);
    }
}
