/*
 * Extends the shared request validation with one rule: Data must be present and pass the invoice
 * receipt validator, which StopOnFirstFailure skips when Data is null.
 */
using FluentValidation;
using WellaLio.Core.Data.Validation;


namespace WellaLio.API.DTOs
{
    public sealed class RegisterInvoiceReceiptRequestDTOValidator : RegisterReceiptRequestDTOValidator<RegisterInvoiceReceiptRequestDTO>
    {
        public static RegisterInvoiceReceiptRequestDTOValidator Instance { get; } = new RegisterInvoiceReceiptRequestDTOValidator();

        public RegisterInvoiceReceiptRequestDTOValidator()
        {
            RuleFor(m => m.Data).Cascade(CascadeMode.StopOnFirstFailure)
                .NotNull()
                .SetValidator(InvoiceReceiptDTOValidator.Instance);
        }
    }
}
