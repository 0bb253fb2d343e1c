/*
 * Requires the QR code DTO's Mode to be a defined EscPosQrCodeMode value; unlike the other printer
 * validators, this rule has no When guard.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.Configuration.DTOs
{
    internal sealed class ClientPrintersPosPrinterQrCodeConfigurationDTOValidator : FluentValidator<ClientPrintersPosPrinterQrCodeConfigurationDTO>
    {
        public ClientPrintersPosPrinterQrCodeConfigurationDTOValidator()
        {
            RuleFor(m => m.Mode)
              .IsInEnum();
        }

        public static ClientPrintersPosPrinterQrCodeConfigurationDTOValidator Instance { get; } = new ClientPrintersPosPrinterQrCodeConfigurationDTOValidator();
    }
}
