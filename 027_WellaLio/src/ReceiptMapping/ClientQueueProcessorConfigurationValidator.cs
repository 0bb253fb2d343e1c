/*
 * Validates queue processor settings: a retry count must be zero or more when given, and null
 * passes so that the default can apply on conversion.
 */
using FluentValidation;

namespace ReceiptMapping;

internal sealed class ClientQueueProcessorConfigurationValidator : WellaLio.Validation.FluentValidator<WellaLio.Configuration.DTOs.ClientQueueProcessorConfigurationDTO>
{
    public ClientQueueProcessorConfigurationValidator()
    {
        RuleFor(s => s.MaxRetryCount).GreaterThanOrEqualTo(0)
            .When(s => s.MaxRetryCount is not null);
    }

    public static ClientQueueProcessorConfigurationValidator Instance { get; } = new();
}
