/*
 * Carries the queue processor's retry limit as an optional client setting and converts it to and
 * from QueueProcessorConfiguration. Validation is bound through the base constructor, and
 * ToConfiguration checks it before it replaces a null count with the default retry count.
 */
using System;
using WellaLio.Validation;
using ReceiptMapping;

namespace WellaLio.Configuration.DTOs;

public sealed class ClientQueueProcessorConfigurationDTO : ValidatableObject, IDeepCloneable<ClientQueueProcessorConfigurationDTO>
{
    public ClientQueueProcessorConfigurationDTO()
        : base(ClientQueueProcessorConfigurationValidator.Instance)
    {
    }

    public ClientQueueProcessorConfigurationDTO(ClientQueueProcessorConfigurationDTO dto)
        : base(dto)
    {
        if (dto == null)
        {
            throw new ArgumentNullException(nameof(dto));
        }

        MaxRetryCount = dto.MaxRetryCount;
    }

    public ClientQueueProcessorConfigurationDTO(QueueProcessorConfiguration configuration)
        : this()
    {
        if (configuration == null)
        {
            throw new ArgumentNullException(nameof(configuration));
        }

        MaxRetryCount = configuration.MaxRetryCount;
    }

    public int? MaxRetryCount { get; set; }

    internal QueueProcessorConfiguration ToConfiguration()
    {
        EnsureValidity();

        return new QueueProcessorConfiguration
        {
            MaxRetryCount = MaxRetryCount ?? QueueProcessorConfiguration.DefaultMaxRetryCount
        };
    }

    public ClientQueueProcessorConfigurationDTO DeepClone()
    {
        return new(this);
    }

    object IDeepCloneable.DeepClone()
    {
        return DeepClone();
    }
}
