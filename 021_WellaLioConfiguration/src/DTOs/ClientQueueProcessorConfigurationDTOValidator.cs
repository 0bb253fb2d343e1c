/*
 * Allows any non-negative MaxRetryCount, so 0 is valid and -1 fails, and an unset count is not
 * checked. The shared Instance is the validator that every queue processor DTO uses.
 */
using FluentValidation;
using WellaLio.Validation;

namespace WellaLio.Configuration.DTOs
{
    internal sealed class ClientQueueProcessorConfigurationDTOValidator : FluentValidator<ClientQueueProcessorConfigurationDTO>
    {
        public ClientQueueProcessorConfigurationDTOValidator()
        {
            RuleFor(m => m.MaxRetryCount)
               .GreaterThanOrEqualTo(0)
               .When(m => m.MaxRetryCount.HasValue);
        }

        public static ClientQueueProcessorConfigurationDTOValidator Instance { get; } = new ClientQueueProcessorConfigurationDTOValidator();
    }
}
