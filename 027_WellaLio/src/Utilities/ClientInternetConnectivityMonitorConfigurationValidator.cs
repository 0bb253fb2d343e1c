/*
 * Validates the internet connectivity monitor DTO, checking each timeout only when it has a value,
 * so a null timeout passes here and is later replaced by a default in the DTO. Instance is one
 * shared validator.
 */
using FluentValidation;
using WellaLio.Configuration.DTOs;
using WellaLio.Validation;

namespace Utilities
{
    internal sealed class ClientInternetConnectivityMonitorConfigurationValidator : FluentValidator<ClientInternetConnectivityMonitorConfigurationDTO>
    {
        public ClientInternetConnectivityMonitorConfigurationValidator()
        {
            // A zero or negative retry delay fails, while null is skipped by the When condition.
            RuleFor(r => r.RetryTimeoutMilliseconds)
                .GreaterThan(0)
                .When(x => x.RetryTimeoutMilliseconds.HasValue);

            RuleFor(r => r.RequestTimeoutMilliseconds)
                .IsTimeout()
                .When(x => x.RequestTimeoutMilliseconds.HasValue);
        }

        public static ClientInternetConnectivityMonitorConfigurationValidator Instance { get; } = new();
    }
}
