/*
 * Validates an invoice request context. A null Print is allowed and a null Request is reported. A
 * present Request goes through the invoice request validator.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

public sealed class RegisterInvoiceReceiptRequestContextDTOValidator : FluentValidator<RegisterInvoiceReceiptRequestContextDTO>
{
    public static RegisterInvoiceReceiptRequestContextDTOValidator Intance { get; } = new();

    public RegisterInvoiceReceiptRequestContextDTOValidator()
    {
        _ = RuleFor(m => m.Print)
            .SetValidator(RegisterReceiptPrintContextDTOValidator.Instance);

        _ = RuleFor(m => m.Request)
            .NotNull()
            .SetValidator(RegisterInvoiceReceiptRequestDTOValidator.Instance);
    }
}
