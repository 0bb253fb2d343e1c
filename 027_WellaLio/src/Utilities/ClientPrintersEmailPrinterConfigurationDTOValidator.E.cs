/*
 * Checks an email printer configuration: host and sender address on every non-null instance,
 * credentials, port and timeout only when present, through one shared validator instance exposed
 * for reuse.
 */
using FluentValidation;
using FluentValidation.Validators;
using WellaLio.Configuration.DTOs;
using WellaLio.Validation;
using ReceiptMapping;

namespace Utilities;

internal sealed class EmailPrinterConfigurationValidator : FluentValidator<ClientPrintersEmailPrinterConfigurationDTO>
{
	public static EmailPrinterConfigurationValidator Instance { get; } = new EmailPrinterConfigurationValidator();

	public EmailPrinterConfigurationValidator()
	{
		When(x => x.Credentials != null, () => RuleFor(m => m.Credentials).SetValidator(m => EmptyResult.Instance));
		When(x => x != null, () => RuleFor(m => m.Host).IsHostName());
		// A null Port or Timeout skips its rule, so leaving these optional settings unset passes
		// validation.
		When(x => x.Port.HasValue, () => RuleFor(m => m.Port).IsPort());
		When(x => x.Timeout.HasValue, () => RuleFor(m => m.Timeout).IsTimeout());

		When(x => x != null, () => RuleFor(m => m.AddressFrom).EmailAddress(EmailValidationMode.AspNetCoreCompatible));
	}
}
