/*
 * Inherits the common request rules and requires Data, which the invoice-paragon receipt validator
 * then checks.
 */
using FluentValidation;

namespace WellaLio.API.DTOs;

public sealed class RegisterInvoiceParagonReceiptRequestDTOValidator : RegisterReceiptRequestDTOValidator<RegisterInvoiceParagonReceiptRequestDTO>
{
    public static RegisterInvoiceParagonReceiptRequestDTOValidator Instance { get; } = new();

    public RegisterInvoiceParagonReceiptRequestDTOValidator()
    {
        _ = RuleFor(m => m.Data)
            .NotNull()
            .SetValidator(InvoiceParagonReceiptDTOValidator.Instance);
    }
}
