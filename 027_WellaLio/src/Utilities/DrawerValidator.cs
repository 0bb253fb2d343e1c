/*
 * Checks that a cash drawer configuration's pin, when set, is a defined enum value; a null pin is
 * not checked.
 */
using FluentValidation;
using WellaLio.Configuration.DTOs;
using WellaLio.Validation;

namespace Utilities
{
    internal sealed class DrawerValidator : FluentValidator<ClientPrintersPosPrinterDrawerConfigurationDTO>
    {
        public DrawerValidator()
        {
            RuleFor(static configuration => configuration.Pin)
                .IsInEnum()
                .When(static configuration => configuration.Pin.HasValue);
        }

        /// <summary>
        /// Shared instance handed to the drawer DTO's base class.
        /// </summary>
        public static DrawerValidator Instance { get; } = new DrawerValidator();
    }
}
