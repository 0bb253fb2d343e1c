/*
 * Validates API client configuration beyond the base client rules: a present authentication
 * section goes through a shared validator, and a present extensions section is handed to the
 * injected extensions validator.
 */
using System.Diagnostics.CodeAnalysis;
using FluentValidation;
using WellaLio.Configuration.DTOs;

namespace WellaLio.API.Configuration;

[ExcludeFromCodeCoverage]
public sealed class ApiConfigurationDtoValidator : ClientConfigurationDTOValidator<ApiConfigurationDto>
{
	public ApiConfigurationDtoValidator(IApiExtensionsConfigurationDtoValidator extensionsValidator)
	{
		When(m => m.Authentication is not null, () =>
		{
			RuleFor(m => m.Authentication)
				.SetValidator(ApiAuthenticationConfigurationDtoValidator.Instance!);
		});

		When(m => m.Extensions is not null, () =>
		{
			RuleFor(m => m.Extensions)
				.Custom((extensions, ctx) =>
				{
					// A null injected validator skips extension checks entirely; otherwise it
					// reports into the same validation context.
					extensionsValidator?.Validate(extensions, ctx);
				});
		});
	}
}
