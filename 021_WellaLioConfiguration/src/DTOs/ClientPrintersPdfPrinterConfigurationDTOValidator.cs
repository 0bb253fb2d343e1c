/*
 * Validates the PDF printer settings, applying each rule only when its value is set.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.Configuration.DTOs
{
    internal sealed class ClientPrintersPdfPrinterConfigurationDTOValidator : FluentValidator<ClientPrintersPdfPrinterConfigurationDTO>
    {
        public static ClientPrintersPdfPrinterConfigurationDTOValidator Instance { get; } = new ClientPrintersPdfPrinterConfigurationDTOValidator();

        public ClientPrintersPdfPrinterConfigurationDTOValidator()
        {
            // IsInEnum rejects numbers that are not defined members, such as an out-of-range
            // integer cast to PdfPageOrientation.
            RuleFor(m => m.PageOrientation)
                .IsInEnum()
                .When(m => m.PageOrientation.HasValue);

            RuleFor(m => m.PageSize)
                .IsInEnum()
                .When(m => m.PageSize.HasValue);

            RuleFor(m => m.RetentionDays)
                .GreaterThan(0)
                .When(m => m.RetentionDays.HasValue);
        }
    }
}
