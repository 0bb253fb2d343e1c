/*
 * Holds a user name, a password and a flag saying whether a password is expected, and validates
 * them: the name is always required, and the flag decides whether the password must be present or
 * absent.
 */
using System.Diagnostics.CodeAnalysis;
using CommunityToolkit.Diagnostics;
using Newtonsoft.Json;
using WellaLio.Validation;

namespace WellaLio.API.Configuration;

[ExcludeFromCodeCoverage]
public sealed class ApiUserAuthenticationConfigurationDto : IDeepCloneable<ApiUserAuthenticationConfigurationDto>
{
	public string UserName { get; set; }

	[JsonPropertyAlias("PlainTextPassword")]
	public string? Password { get; set; }

	/// <summary>
	/// Left out of written JSON when null.
	/// </summary>
	[JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
	public bool? HasPassword { get; set; }

	public ApiUserAuthenticationConfigurationDto()
	{
		UserName = string.Empty;
	}

	public ApiUserAuthenticationConfigurationDto(ApiUserAuthenticationConfigurationDto dto)
	{
		Guard.IsNotNull(dto, nameof(dto));
		UserName = dto.UserName;
		Password = dto.Password;
		HasPassword = dto.HasPassword;
	}

	public ApiUserAuthenticationConfigurationDto DeepClone() => new ApiUserAuthenticationConfigurationDto(this);
	object IDeepCloneable.DeepClone() => DeepClone();
}

[ExcludeFromCodeCoverage]
internal sealed class ApiUserAuthenticationConfigurationDtoValidator : FluentValidator<ApiUserAuthenticationConfigurationDto>
{
	public static readonly ApiUserAuthenticationConfigurationDtoValidator Instance = new ApiUserAuthenticationConfigurationDtoValidator();

	public ApiUserAuthenticationConfigurationDtoValidator()
	{
		RuleFor(m => m.UserName)
			.NotEmpty();

		// A null HasPassword matches neither rule, so the password is then left unchecked.
		When(m => m.HasPassword ?? false, () =>
		{
			RuleFor(m => m.Password)
				.NotEmpty();
		});

		// Example: HasPassword false with Password "x" fails, because the password must be null.
		When(m => m.HasPassword == false, () =>
		{
			RuleFor(m => m.Password)
				.Null();
		});
	}
}
