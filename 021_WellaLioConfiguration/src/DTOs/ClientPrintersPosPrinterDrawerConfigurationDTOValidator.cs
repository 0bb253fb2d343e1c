/*
 * Requires the drawer DTO's Pin, when set, to be one of the defined DrawerPin values, and an unset
 * Pin passes. The single shared Instance is the validator the drawer DTO passes to its base.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.Configuration.DTOs
{
    internal sealed class ClientPrintersPosPrinterDrawerConfigurationDTOValidator : FluentValidator<ClientPrintersPosPrinterDrawerConfigurationDTO>
    {
        public ClientPrintersPosPrinterDrawerConfigurationDTOValidator()
        {
            RuleFor(m => m.Pin)
               .IsInEnum()
               .When(m => m.Pin.HasValue);
        }

        public static ClientPrintersPosPrinterDrawerConfigurationDTOValidator Instance { get; } = new ClientPrintersPosPrinterDrawerConfigurationDTOValidator();
    }
}
