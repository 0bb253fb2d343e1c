/*
 * Validates the email printer settings. Credentials go through the shared credentials validator,
 * and the port and timeout go through IsPort and IsTimeout when they are set. The host name goes
 * through IsHostName and the sender address through FluentValidation's email check.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.Configuration.DTOs
{
    internal sealed class ClientPrintersEmailPrinterConfigurationDTOValidator : FluentValidator<ClientPrintersEmailPrinterConfigurationDTO>
    {
        public static ClientPrintersEmailPrinterConfigurationDTOValidator Instance { get; } = new ClientPrintersEmailPrinterConfigurationDTOValidator();

        public ClientPrintersEmailPrinterConfigurationDTOValidator()
        {
            RuleFor(m => m.Credentials)
                .SetValidator(m => CredentialsDTOValidator.Instance)
                .When(m => m.Credentials != null);

            RuleFor(m => m.Host)
                .IsHostName()
                .When(m => m != null);

            RuleFor(m => m.Port)
                .IsPort()
                .When(m => m.Port.HasValue);

            RuleFor(m => m.Timeout)
                .IsTimeout()
                .When(m => m.Timeout.HasValue);

            // AspNetCoreCompatible mode only checks for one '@' that is not at the start or end.
            // For example, "a@b" passes and "a@" fails, and a null value passes.
            RuleFor(m => m.AddressFrom)
                .EmailAddress(FluentValidation.Validators.EmailValidationMode.AspNetCoreCompatible)
                .When(m => m != null);
        }
    }
}
