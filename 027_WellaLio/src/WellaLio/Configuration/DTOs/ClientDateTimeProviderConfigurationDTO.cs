/*
 * Holds the date-time provider settings as nullable numbers with units in their names, and
 * converts them to and from DateTimeProviderConfiguration. Building from a configuration turns its
 * TimeSpans into whole milliseconds or seconds. ToConfiguration checks validity first and then
 * fills each null field with the matching default. The copy constructor backs DeepClone, and all
 * four fields are value types, so a clone shares no state with its source.
 */
namespace WellaLio.Configuration.DTOs;

using System;
using Messages;
using WellaLio.Validation;
using Utilities;

public sealed class ClientDateTimeProviderConfigurationDTO : ValidatableObject, IDeepCloneable<ClientDateTimeProviderConfigurationDTO>
{
	public ClientDateTimeProviderConfigurationDTO()
		: base(DateTimeProviderValidator.Instance)
	{
	}

	public ClientDateTimeProviderConfigurationDTO(ClientDateTimeProviderConfigurationDTO dto) : base(dto)
	{
		if (dto == null)
		{
			throw new ArgumentNullException(Strings.Yj());
		}
		ValidateTime = dto.ValidateTime;
		TimeShiftThresholdMilliseconds = dto.TimeShiftThresholdMilliseconds;
		ServerTimeThresholdSeconds = dto.ServerTimeThresholdSeconds;
		RequestTimeoutMilliseconds = dto.RequestTimeoutMilliseconds;
	}

	public ClientDateTimeProviderConfigurationDTO(DateTimeProviderConfiguration configuration)
		: this()
	{
		if (configuration == null)
		{
			throw new ArgumentNullException(Strings.Cb());
		}
		ValidateTime = configuration.ValidateTime;
		// The casts truncate toward zero, so a 1.9 ms shift threshold becomes 1 and a 2.75 s
		// server threshold becomes 2.
		TimeShiftThresholdMilliseconds = (int)configuration.TimeShiftThreshold.TotalMilliseconds;
		ServerTimeThresholdSeconds = (int)configuration.ServerTimeThreshold.TotalSeconds;
		RequestTimeoutMilliseconds = (int)configuration.RequestTimeout.TotalMilliseconds;
	}

	public bool? ValidateTime { get; set; }

	public int? TimeShiftThresholdMilliseconds { get; set; }

	public int? ServerTimeThresholdSeconds { get; set; }

	public int? RequestTimeoutMilliseconds { get; set; }

	internal DateTimeProviderConfiguration ToConfiguration()
	{
		EnsureValidity();
		// One nullable local is reused for each field in turn. A null value picks the default;
		// otherwise the number is scaled back to a TimeSpan, so 250 becomes 250 ms and a
		// ServerTimeThresholdSeconds of 5 becomes 5 s.
		int? timeShiftThresholdMilliseconds = TimeShiftThresholdMilliseconds;
		TimeSpan timeShiftThreshold = ((!timeShiftThresholdMilliseconds.HasValue) ? DateTimeProviderConfiguration.DefaultTimeShiftThreshold : TimeSpan.FromMilliseconds(TimeShiftThresholdMilliseconds.Value));
		timeShiftThresholdMilliseconds = ServerTimeThresholdSeconds;
		TimeSpan serverTimeThreshold = ((!timeShiftThresholdMilliseconds.HasValue) ? DateTimeProviderConfiguration.DefaultServerTimeThreshold : TimeSpan.FromSeconds(ServerTimeThresholdSeconds.Value));
		timeShiftThresholdMilliseconds = RequestTimeoutMilliseconds;
		TimeSpan requestTimeout = ((!timeShiftThresholdMilliseconds.HasValue) ? DateTimeProviderConfiguration.DefaultRequestTimeout : TimeSpan.FromMilliseconds(RequestTimeoutMilliseconds.Value));
		return new DateTimeProviderConfiguration
		{
			ValidateTime = (ValidateTime ?? DateTimeProviderConfiguration.DefaultValidateTime),
			TimeShiftThreshold = timeShiftThreshold,
			ServerTimeThreshold = serverTimeThreshold,
			RequestTimeout = requestTimeout
		};
	}

	public ClientDateTimeProviderConfigurationDTO DeepClone()
	{
		return new ClientDateTimeProviderConfigurationDTO(this);
	}

	object IDeepCloneable.DeepClone()
	{
		return DeepClone();
	}
}
