/*
 * Defines the rules for withdraw receipt requests: the inherited ExternalId check, plus a required
 * Data that the withdraw receipt validator checks.
 */
using FluentValidation;

namespace WellaLio.API.DTOs
{
    public sealed class RegisterWithdrawReceiptRequestDTOValidator : RegisterReceiptRequestDTOValidator<RegisterWithdrawReceiptRequestDTO>
    {
        public static RegisterWithdrawReceiptRequestDTOValidator Instance { get; } = new RegisterWithdrawReceiptRequestDTOValidator();

        public RegisterWithdrawReceiptRequestDTOValidator()
        {
            // Cascade Stop keeps a null Data from ever reaching the nested withdraw receipt
            // validator.
            RuleFor(m => m.Data)
                .Cascade(CascadeMode.Stop)
                .NotNull()
                .SetValidator(WithdrawReceiptDTOValidator.Instance);
        }
    }
}
