/*
 * Extends the shared request validation with one rule: Data must be present and pass the
 * invoice-paragon receipt validator, which StopOnFirstFailure skips when Data is null.
 */
using FluentValidation;
using WellaLio.Core.Data.Validation;


namespace WellaLio.API.DTOs
{
    public sealed class RegisterInvoiceParagonReceiptRequestDTOValidator : RegisterReceiptRequestDTOValidator<RegisterInvoiceParagonReceiptRequestDTO>
    {
        public static RegisterInvoiceParagonReceiptRequestDTOValidator Instance { get; } = new RegisterInvoiceParagonReceiptRequestDTOValidator();

        public RegisterInvoiceParagonReceiptRequestDTOValidator()
        {
            RuleFor(m => m.Data).Cascade(CascadeMode.StopOnFirstFailure)
                .NotNull()
                .SetValidator(InvoiceParagonReceiptDTOValidator.Instance);
        }
    }
}
