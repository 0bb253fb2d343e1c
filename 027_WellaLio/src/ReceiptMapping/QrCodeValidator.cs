/*
 * Checks that a QR code configuration's mode is a defined enum value.
 */
using FluentValidation;
using WellaLio.Configuration.DTOs;
using WellaLio.Validation;

namespace ReceiptMapping
{
    internal sealed class QrCodeValidator : FluentValidator<ClientPrintersPosPrinterQrCodeConfigurationDTO>
    {
        public QrCodeValidator()
        {
            // Unlike the logo and drawer rules, this rule has no HasValue guard.
            RuleFor(static configuration => configuration.Mode)
                .IsInEnum();
        }

        public static QrCodeValidator Instance { get; } = new QrCodeValidator();
    }
}
