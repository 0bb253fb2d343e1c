/*
 * Validates the logo DTO's optional fields. MemoryAddress, when set, must be 1 through 255,
 * because 0 is the only byte value the rule rejects. Mode, when set, must be a defined
 * EscPosLogoMode member, and unset fields pass.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.Configuration.DTOs
{
    internal sealed class ClientPrintersPosPrinterLogoConfigurationDTOValidator : FluentValidator<ClientPrintersPosPrinterLogoConfigurationDTO>
    {
        public ClientPrintersPosPrinterLogoConfigurationDTOValidator()
        {
            RuleFor(m => m.MemoryAddress)
               .GreaterThan((byte)0)
               .When(m => m.MemoryAddress.HasValue);

            RuleFor(m => m.Mode)
                .IsInEnum()
                .When(m => m.Mode.HasValue);
        }

        public static ClientPrintersPosPrinterLogoConfigurationDTOValidator Instance { get; } = new ClientPrintersPosPrinterLogoConfigurationDTOValidator();
    }
}
