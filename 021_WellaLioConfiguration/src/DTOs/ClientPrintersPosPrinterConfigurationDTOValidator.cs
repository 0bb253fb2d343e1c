/*
 * Declares the validation rules for a POS printer configuration DTO. Each numeric property is
 * range-checked only when it holds a value, and each nested logo, QR code and drawer section goes
 * to that section's validator singleton only when it is present. A partly filled DTO therefore
 * passes as long as whatever it does set is in range.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.Configuration.DTOs
{
    internal sealed class ClientPrintersPosPrinterConfigurationDTOValidator : FluentValidator<ClientPrintersPosPrinterConfigurationDTO>
    {
        public ClientPrintersPosPrinterConfigurationDTOValidator()
        {
            // Accepts -5 through 250 inclusive, so -5 and 0 pass and 251 fails.
            RuleFor(m => m.FeedLinesCount)
               .GreaterThanOrEqualTo(-5)
               .LessThanOrEqualTo(250)
               .When(m => m.FeedLinesCount.HasValue) ;

            RuleFor(m => m.CharactersPerLine)
               .GreaterThan((uint)0)
               .When(m => m.CharactersPerLine.HasValue) ;

            RuleFor(m => m.Logo)
                .SetValidator(ClientPrintersPosPrinterLogoConfigurationDTOValidator.Instance)
               .When(m => m.Logo != null) ;

            RuleFor(m => m.QrCode)
                .SetValidator(ClientPrintersPosPrinterQrCodeConfigurationDTOValidator.Instance)
               .When(m => m.QrCode != null) ;

            RuleFor(m => m.Drawer)
                .SetValidator(ClientPrintersPosPrinterDrawerConfigurationDTOValidator.Instance)
               .When(m => m.Drawer != null);
        }

        public static ClientPrintersPosPrinterConfigurationDTOValidator Instance { get; } = new ClientPrintersPosPrinterConfigurationDTOValidator();
    }
}
