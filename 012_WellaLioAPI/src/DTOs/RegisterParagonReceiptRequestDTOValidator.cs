/*
 * Extends the shared request validation with one rule: Data must be present and pass the paragon
 * receipt validator, which StopOnFirstFailure skips when Data is null.
 */
using FluentValidation;
using WellaLio.Core.Data.Validation;


namespace WellaLio.API.DTOs
{
    public sealed class RegisterParagonReceiptRequestDTOValidator : RegisterReceiptRequestDTOValidator<RegisterParagonReceiptRequestDTO>
    {
        public static RegisterParagonReceiptRequestDTOValidator Instance { get; } = new RegisterParagonReceiptRequestDTOValidator();

        public RegisterParagonReceiptRequestDTOValidator()
        {
            RuleFor(m => m.Data).Cascade(CascadeMode.StopOnFirstFailure)
                .NotNull()
                .SetValidator(ParagonReceiptDTOValidator.Instance);
        }
    }
}
