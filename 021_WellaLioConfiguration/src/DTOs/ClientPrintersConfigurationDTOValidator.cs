/*
 * Validates the printer settings by running the POS, PDF and email child validators on the
 * matching sections. Any section that is null is skipped, so an absent section never fails the
 * check.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.Configuration.DTOs
{
    internal sealed class ClientPrintersConfigurationDTOValidator : FluentValidator<ClientPrintersConfigurationDTO>
    {
        /// <summary>
        /// One shared instance, passed to the base constructor of every
        /// ClientPrintersConfigurationDTO.
        /// </summary>
        public static ClientPrintersConfigurationDTOValidator Instance { get; } = new ClientPrintersConfigurationDTOValidator();

        public ClientPrintersConfigurationDTOValidator()
        {
            RuleFor(m => m.Pos)
                .SetValidator(ClientPrintersPosPrinterConfigurationDTOValidator.Instance)
                .When(m => m.Pos != null);

            RuleFor(m => m.Pdf)
                .SetValidator(ClientPrintersPdfPrinterConfigurationDTOValidator.Instance)
                .When(m => m.Pdf != null);

            RuleFor(m => m.Email)
                .SetValidator(ClientPrintersEmailPrinterConfigurationDTOValidator.Instance)
                .When(m => m.Email != null);
        }
    }
}
