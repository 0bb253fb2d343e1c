/*
 * Validates a cash-register request context: a print context, when present, goes to the shared
 * print validator, and the request must exist before its own validator runs.
 */
using FluentValidation;
using WellaLio.Core.Data.Validation;


namespace WellaLio.API.DTOs
{
    public sealed class RegisterCashRegisterReceiptRequestContextDTOValidator : FluentValidator<RegisterCashRegisterReceiptRequestContextDTO>
    {
        public static RegisterCashRegisterReceiptRequestContextDTOValidator Intance { get; } = new RegisterCashRegisterReceiptRequestContextDTOValidator();

        public RegisterCashRegisterReceiptRequestContextDTOValidator()
        {
            RuleFor(m => m.Print)
                .SetValidator(RegisterReceiptPrintContextDTOValidator.Instance);

            // StopOnFirstFailure ends the chain once NotNull fails, so a missing request reports a
            // single error.
            RuleFor(m => m.Request).Cascade(CascadeMode.StopOnFirstFailure)
                .NotNull()
                .SetValidator(RegisterCashRegisterReceiptRequestDTOValidator.Instance);
        }
    }
}
