/*
 * Maps the date-time provider settings between TimeSpan values and integer milliseconds or
 * seconds, and validates them. The constructor converts from a DateTimeProviderConfiguration
 * through int casts. BindTo validates, then converts back and assigns only the values that are
 * set. A server threshold of -1 stands for an infinite span in both directions.
 */
using WellaLio.Validation;
using System;
using System.Threading;

namespace WellaLio.Configuration.DTOs;

public sealed class ClientDateTimeProviderConfigurationDTO : ValidatableObject
{
    public ClientDateTimeProviderConfigurationDTO()
        : base(ClientDateTimeProviderConfigurationDTOValidator.Instance)
    {
    }

    public ClientDateTimeProviderConfigurationDTO(DateTimeProviderConfiguration configuration)
        : this()
    {
        if (configuration is null) { throw new ArgumentNullException(nameof(configuration)); }
        ValidateTime = configuration.ValidateTime;
        // The int cast drops fractions, so a threshold of 1.9 ms is stored as 1 and comes back as
        // exactly 1 ms.
        TimeShiftThresholdMilliseconds = (int) configuration.TimeShiftThreshold.TotalMilliseconds;
        // An infinite ServerTimeThreshold gives TotalSeconds of about -0.001, so it is mapped to
        // -1 explicitly.
        ServerTimeThresholdSeconds = configuration.ServerTimeThreshold == Timeout.InfiniteTimeSpan ? -1 : (int) configuration.ServerTimeThreshold.TotalSeconds;
        RequestTimeoutMilliseconds = (int) configuration.RequestTimeout.TotalMilliseconds;
    }

    public bool? ValidateTime { get; set; }

    public int? TimeShiftThresholdMilliseconds { get; set; }

    public int? ServerTimeThresholdSeconds { get; set; }

    public int? RequestTimeoutMilliseconds { get; set; }

    /// <summary>
    /// Internal, so it is reached through the parent DTO's BindTo rather than from outside the
    /// assembly.
    /// </summary>
    internal void BindTo(DateTimeProviderConfiguration configuration) {
        if (configuration is null) { throw new ArgumentNullException(nameof(configuration)); }
        EnsureValidity();
        if(ValidateTime is not null) { configuration.ValidateTime = ValidateTime.Value; }
        // Milliseconds convert back exactly, for example 1500 gives a span of 1.5 seconds.
        if (TimeShiftThresholdMilliseconds is not null) { configuration.TimeShiftThreshold = TimeSpan.FromMilliseconds(TimeShiftThresholdMilliseconds.Value); }
        // -1 is translated to an infinite span.
        if (ServerTimeThresholdSeconds is not null) { configuration.ServerTimeThreshold = ServerTimeThresholdSeconds == -1 ? Timeout.InfiniteTimeSpan : TimeSpan.FromSeconds(ServerTimeThresholdSeconds.Value); }
        // Unlike the server threshold, -1 has no special meaning here and is passed to
        // TimeSpan.FromMilliseconds as a plain value.
        if (RequestTimeoutMilliseconds is not null) { configuration.RequestTimeout = TimeSpan.FromMilliseconds(RequestTimeoutMilliseconds.Value); }
    }
}

internal sealed class ClientDateTimeProviderConfigurationDTOValidator : FluentValidator<ClientDateTimeProviderConfigurationDTO>
{
    /// <summary>
    /// Single shared instance handed to every DTO of this type through its base constructor.
    /// </summary>
    public static ClientDateTimeProviderConfigurationDTOValidator Instance { get; } = new();
    
    public ClientDateTimeProviderConfigurationDTOValidator() {
        // Zero and negatives are rejected, except -1 for an infinite server threshold; null means leave the current value.
        RuleFor(m => m.TimeShiftThresholdMilliseconds).GreaterThan(0).When(m => m.TimeShiftThresholdMilliseconds.HasValue);
        // For example, -1 and 30 pass, while 0 and -5 fail.
        RuleFor(m => m.ServerTimeThresholdSeconds).GreaterThan(0).When(m => m.ServerTimeThresholdSeconds.HasValue && m.ServerTimeThresholdSeconds != -1);
        RuleFor(m => m.RequestTimeoutMilliseconds).IsTimeout().When(m => m.RequestTimeoutMilliseconds.HasValue);
    }
}
