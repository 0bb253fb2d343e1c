/*
 * Extends the shared request validation with one rule: Data must be present and pass the
 * cash-register receipt validator, which StopOnFirstFailure skips when Data is null.
 */
using FluentValidation;
using WellaLio.Core.Data.Validation;


namespace WellaLio.API.DTOs
{
    public sealed class RegisterCashRegisterReceiptRequestDTOValidator : RegisterReceiptRequestDTOValidator<RegisterCashRegisterReceiptRequestDTO>
    {
        public static RegisterCashRegisterReceiptRequestDTOValidator Instance { get; } = new RegisterCashRegisterReceiptRequestDTOValidator();

        public RegisterCashRegisterReceiptRequestDTOValidator()
        {
            RuleFor(m => m.Data).Cascade(CascadeMode.StopOnFirstFailure)
                .NotNull()
                .SetValidator(CashRegisterReceiptDTOValidator.Instance);
        }
    }
}
