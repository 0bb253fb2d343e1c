/*
 * Validates an invoice-paragon request context. Print is checked by the shared print-context
 * validator when it is set. Request must be non-null and must pass the invoice-paragon request
 * validator.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

public sealed class RegisterInvoiceParagonReceiptRequestContextDTOValidator : FluentValidator<RegisterInvoiceParagonReceiptRequestContextDTO>
{
    public static RegisterInvoiceParagonReceiptRequestContextDTOValidator Intance { get; } = new();

    public RegisterInvoiceParagonReceiptRequestContextDTOValidator()
    {
        _ = RuleFor(m => m.Print)
            .SetValidator(RegisterReceiptPrintContextDTOValidator.Instance);

        _ = RuleFor(m => m.Request)
            .NotNull()
            .SetValidator(RegisterInvoiceParagonReceiptRequestDTOValidator.Instance);
    }
}
