/*
 * Carries the internet connectivity monitor's retry and request timeouts in milliseconds as
 * nullable values. The constructor copies both from an InternetConnectivityMonitorConfiguration.
 * BindTo validates the DTO and then writes back only the values that are set, so null ones keep
 * the target's current value.
 */
using WellaLio.Validation;
using System;

namespace WellaLio.Configuration.DTOs;

public sealed class ClientInternetConnectivityMonitorConfigurationDTO : ValidatableObject
{
    public ClientInternetConnectivityMonitorConfigurationDTO()
        : base(ClientInternetConnectivityMonitorConfigurationDTOValidator.Instance)
    {
    }

    public ClientInternetConnectivityMonitorConfigurationDTO(InternetConnectivityMonitorConfiguration configuration)
        : this()
    {
        if (configuration is null) { throw new ArgumentNullException(nameof(configuration)); }
        // Both values are ints on each side, so they are copied without unit conversion.
        RetryTimeoutMilliseconds = configuration.RetryTimeoutMilliseconds;
        RequestTimeoutMilliseconds = configuration.RequestTimeoutMilliseconds;
    }
        
    public int? RetryTimeoutMilliseconds { get; set; }

    public int? RequestTimeoutMilliseconds { get; set; }

    internal void BindTo(InternetConnectivityMonitorConfiguration configuration) {
        if (configuration is null) { throw new ArgumentNullException(nameof(configuration)); }
        // Validation uses the instance passed to the base constructor and runs before either value
        // is assigned.
        EnsureValidity();
        if (RetryTimeoutMilliseconds is not null) { configuration.RetryTimeoutMilliseconds = RetryTimeoutMilliseconds.Value; }
        if (RequestTimeoutMilliseconds is not null) { configuration.RequestTimeoutMilliseconds = RequestTimeoutMilliseconds.Value; }
    }
}
