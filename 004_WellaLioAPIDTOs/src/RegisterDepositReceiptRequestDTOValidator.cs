/*
 * Defines the rules for deposit receipt requests: the inherited ExternalId check, plus a required
 * Data that the deposit receipt validator checks.
 */
using FluentValidation;

namespace WellaLio.API.DTOs
{
    public sealed class RegisterDepositReceiptRequestDTOValidator : RegisterReceiptRequestDTOValidator<RegisterDepositReceiptRequestDTO>
    {
        public static RegisterDepositReceiptRequestDTOValidator Instance { get; } = new RegisterDepositReceiptRequestDTOValidator();

        public RegisterDepositReceiptRequestDTOValidator()
        {
            // Cascade Stop keeps a null Data from ever reaching the nested deposit receipt
            // validator.
            RuleFor(m => m.Data)
                .Cascade(CascadeMode.Stop)
                .NotNull()
                .SetValidator(DepositReceiptDTOValidator.Instance);
        }
    }
}
