/*
 * Validates the date-time provider DTO. Each of its three optional numbers is checked only when it
 * is set, so a missing value passes. Both thresholds must be above zero, and the request timeout
 * must pass IsTimeout.
 */
namespace Utilities;

using FluentValidation;
using WellaLio.Configuration.DTOs;
using WellaLio.Validation;


internal sealed class DateTimeProviderValidator : FluentValidator<ClientDateTimeProviderConfigurationDTO>
{
	public DateTimeProviderValidator()
	{
		RuleFor((ClientDateTimeProviderConfigurationDTO dto) => dto.TimeShiftThresholdMilliseconds).GreaterThan(0).When((ClientDateTimeProviderConfigurationDTO dto) => dto.TimeShiftThresholdMilliseconds.HasValue);
		RuleFor((ClientDateTimeProviderConfigurationDTO dto) => dto.ServerTimeThresholdSeconds).GreaterThan(0).When((ClientDateTimeProviderConfigurationDTO dto) => dto.ServerTimeThresholdSeconds.HasValue);
		RuleFor((ClientDateTimeProviderConfigurationDTO dto) => dto.RequestTimeoutMilliseconds).IsTimeout().When((ClientDateTimeProviderConfigurationDTO dto) => dto.RequestTimeoutMilliseconds.HasValue);
	}

	/// <summary>
	/// One shared instance serves both the DTO's default constructor and the client configuration
	/// validator.
	/// </summary>
	public static DateTimeProviderValidator Instance { get; } = new DateTimeProviderValidator();
}
