/*
 * Validates a withdraw receipt request context. The optional Print goes to the print context
 * validator, and Request must be present and pass the withdraw request validator.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.API.DTOs
{
    public sealed class RegisterWithdrawReceiptRequestContextDTOValidator : FluentValidator<RegisterWithdrawReceiptRequestContextDTO>
    {
        public static RegisterWithdrawReceiptRequestContextDTOValidator Intance { get; } = new RegisterWithdrawReceiptRequestContextDTOValidator();

        public RegisterWithdrawReceiptRequestContextDTOValidator()
        {
            RuleFor(m => m.Print)
                .SetValidator(RegisterReceiptPrintContextDTOValidator.Instance);

            // Cascade Stop means a null Request fails NotNull without the nested withdraw
            // validator being run.
            RuleFor(m => m.Request)
                .Cascade(CascadeMode.Stop)
                .NotNull()
                .SetValidator(RegisterWithdrawReceiptRequestDTOValidator.Instance);
        }
    }
}
