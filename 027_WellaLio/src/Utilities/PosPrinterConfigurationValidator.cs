/*
 * Validates a whole POS printer configuration. It range-checks the feed line count and the
 * characters per line, then checks the logo, QR code and drawer sub-objects, each with its own
 * shared validator. Each rule is skipped when its value or sub-object is null, so a partly filled
 * configuration can pass.
 */
using FluentValidation;
using WellaLio.Configuration.DTOs;
using WellaLio.Validation;
using ReceiptMapping;

namespace Utilities
{
    internal sealed class PosPrinterConfigurationValidator : FluentValidator<ClientPrintersPosPrinterConfigurationDTO>
    {
        public PosPrinterConfigurationValidator()
        {
            // The range is inclusive: -5 and 250 pass, while -6 and 251 fail.
            RuleFor(static configuration => configuration.FeedLinesCount)
                .GreaterThanOrEqualTo(-5)
                .LessThanOrEqualTo(250)
                .When(static configuration => configuration.FeedLinesCount.HasValue);

            RuleFor(static configuration => configuration.CharactersPerLine)
                .GreaterThan((uint)0)
                .When(static configuration => configuration.CharactersPerLine.HasValue);

            // A null sub-object is skipped here; only a present one gets its nested rules.
            RuleFor(static configuration => configuration.Logo)
                .SetValidator(LogoValidator.Instance)
                .When(static configuration => configuration.Logo != null);

            RuleFor(static configuration => configuration.QrCode)
                .SetValidator(QrCodeValidator.Instance)
                .When(static configuration => configuration.QrCode != null);

            RuleFor(static configuration => configuration.Drawer)
                .SetValidator(DrawerValidator.Instance)
                .When(static configuration => configuration.Drawer != null);
        }

        public static PosPrinterConfigurationValidator Instance { get; } =
            new PosPrinterConfigurationValidator();
    }
}
