/*
 * Requires Data on an invoice registration request and passes it to the invoice receipt validator,
 * in addition to the base rules.
 */
using FluentValidation;

namespace WellaLio.API.DTOs;

public sealed class RegisterInvoiceReceiptRequestDTOValidator : RegisterReceiptRequestDTOValidator<RegisterInvoiceReceiptRequestDTO>
{
    public static RegisterInvoiceReceiptRequestDTOValidator Instance { get; } = new();

    public RegisterInvoiceReceiptRequestDTOValidator()
    {
        _ = RuleFor(m => m.Data)
            .NotNull()
            .SetValidator(InvoiceReceiptDTOValidator.Instance);
    }
}
