/*
 * Checks a client configuration DTO with FluentValidation rules, validating the optional
 * environment and timeout only when each has a value, so unset fields pass.
 */
using FluentValidation;
using WellaLio.Configuration.DTOs;
using WellaLio.Validation;

namespace Utilities;

internal sealed class ClientConfigurationValidator :FluentValidator<ClientGarleLiaClientConfigurationDTO>
{
	public static ClientConfigurationValidator Instance { get; } = new();

	public ClientConfigurationValidator()
	{
		When(dto => dto.Environment.HasValue, () =>
			RuleFor( dto => dto.Environment).IsInEnum()
		);

		When(p => p.TimeoutMilliseconds.HasValue, () =>
		{
			// -1 is accepted, as is 2000 or more, so 0 or 1999 fails.
			RuleFor(p => p.TimeoutMilliseconds)
				.Must(timeout => timeout == -1 || timeout >= 2000)
				.WithMessage("'{PropertyName}' must be -1 or at least 2000");
		});
	}
}
