/*
 * Validates the optional timing values of the client connectivity monitor settings. Each rule is
 * skipped while its value is null, so an unset field always passes.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.Configuration.DTOs
{
    internal sealed class ClientInternetConnectivityMonitorConfigurationDTOValidator : FluentValidator<ClientInternetConnectivityMonitorConfigurationDTO>
    {
        public static ClientInternetConnectivityMonitorConfigurationDTOValidator Instance { get; } = new ClientInternetConnectivityMonitorConfigurationDTOValidator();

        public ClientInternetConnectivityMonitorConfigurationDTOValidator()
        {
            // A supplied retry timeout must be at least 1. For example, 0 or -5 fails and 250
            // passes.
            RuleFor(m => m.RetryTimeoutMilliseconds)
                .GreaterThan(0)
                .When(m => m.RetryTimeoutMilliseconds.HasValue);

            RuleFor(m => m.RequestTimeoutMilliseconds)
                .IsTimeout()
                .When(m => m.RequestTimeoutMilliseconds.HasValue);
        }
    }
}
