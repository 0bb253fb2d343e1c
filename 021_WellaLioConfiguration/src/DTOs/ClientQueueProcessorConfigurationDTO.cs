/*
 * Wraps the queue processor's retry limit in a nullable, validatable DTO. Constructing one from a
 * configuration copies MaxRetryCount. BindTo validates and then copies the limit back only when it
 * is set, so a DTO without a value leaves the configuration's current limit in place.
 */
using System;
using WellaLio.Validation;

namespace WellaLio.Configuration.DTOs
{
    public sealed class ClientQueueProcessorConfigurationDTO : ValidatableObject
    {
        public ClientQueueProcessorConfigurationDTO()
           : base(ClientQueueProcessorConfigurationDTOValidator.Instance)
        {
        }

        public ClientQueueProcessorConfigurationDTO(QueueProcessorConfiguration configuration) : this()
        {
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            this.MaxRetryCount = configuration.MaxRetryCount;
        }

        public int? MaxRetryCount { get; set; }

        internal void BindTo(QueueProcessorConfiguration configuration)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException(nameof(configuration));
            }

            // Checked before the assignment, so a negative count never reaches the configuration
            // if validation throws.
            this.EnsureValidity();

            if (this.MaxRetryCount.HasValue)
            {
                configuration.MaxRetryCount = this.MaxRetryCount.Value;
            }
        }
    }
}
