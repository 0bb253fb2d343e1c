/*
 * Checks a printer name in three steps: it must not be empty, PrinterName.IsDefined must accept
 * it, and it must equal Pos, Pdf or Email.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.API.DTOs;

public sealed class RegisterReceiptPrintContextDTOValidator : FluentValidator<RegisterReceiptPrintContextDTO>
{
    public static RegisterReceiptPrintContextDTOValidator Instance { get; } = new();

    public RegisterReceiptPrintContextDTOValidator()
    {
        // NotEmpty rejects null, an empty string and a whitespace-only string.
        _ = RuleFor(m => m.PrinterName)
            .NotEmpty()
            .Must(PrinterName.IsDefined)
            .Must(m => m == PrinterName.Pos || m == PrinterName.Pdf || m == PrinterName.Email);
    }
}
