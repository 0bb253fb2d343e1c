/*
 * Validates a printer logo configuration. A memory address, when given, must be above zero, and a
 * mode, when given, must be a defined enum value; unset fields are skipped.
 */
using FluentValidation;
using WellaLio.Configuration.DTOs;
using WellaLio.Validation;

namespace ReceiptMapping
{
    internal sealed class LogoValidator : FluentValidator<ClientPrintersPosPrinterLogoConfigurationDTO>
    {
        public LogoValidator()
        {
            RuleFor(static configuration => configuration.MemoryAddress)
                .GreaterThan((byte)0)
                .When(static configuration => configuration.MemoryAddress.HasValue);

            // Mode must be a defined EscPosLogoMode member.
            RuleFor(static configuration => configuration.Mode)
                .IsInEnum()
                .When(static configuration => configuration.Mode.HasValue);
        }

        /// <summary>
        /// One shared instance, which the logo DTO's parameterless constructor passes to its base
        /// class.
        /// </summary>
        public static LogoValidator Instance { get; } = new LogoValidator();
    }
}
