/*
 * Validates the printers DTO by handing each of the three printer sections to its own shared
 * validator instance. PrintReceiptIdBarcode has no rule.
 */
using FluentValidation;
using WellaLio.Configuration.DTOs;
using WellaLio.Validation;

namespace Utilities
{
    internal sealed class ClientPrintersConfigurationValidator : FluentValidator<ClientPrintersConfigurationDTO>
    {
        public ClientPrintersConfigurationValidator()
        {
            RuleFor(r => r.Pos)
                .SetValidator(PosPrinterConfigurationValidator.Instance);

            RuleFor(r => r.Pdf)
                .SetValidator(PdfPrinterConfigurationValidator.Instance);

            // Email uses the same validator that ClientPrintersEmailPrinterConfigurationDTO passes
            // to its own base class.
            RuleFor(r => r.Email)
                .SetValidator(EmailPrinterConfigurationValidator.Instance);
        }

        public static ClientPrintersConfigurationValidator Instance { get; } = new();
    }
}
