/*
 * Carries client-facing QR payment settings in a mutable, validatable form and converts them to
 * and from QrPaymentsConfiguration. Each instance is bound to the shared validator through the
 * base constructor. ToConfiguration checks validity before it builds the configuration and uses
 * the default timeout when none is set. DeepClone goes through the copy constructor, which builds
 * a new merchant DTO so a clone never shares the source's merchant object.
 */
using System;
using WellaLio.Validation;
using ReceiptMapping;

namespace WellaLio.Configuration.DTOs;

public sealed class ClientQrPaymentsConfigurationDTO : ValidatableObject, IDeepCloneable<ClientQrPaymentsConfigurationDTO>
{
    public ClientQrPaymentsConfigurationDTO()
        : base(ClientQrPaymentsConfigurationValidator.Instance)
    {
    }

    public ClientQrPaymentsConfigurationDTO(ClientQrPaymentsConfigurationDTO dto)
        : this()
    {
        if (dto == null)
        {
            throw new ArgumentNullException(nameof(dto));
        }

        PaymentTimeoutSeconds = dto.PaymentTimeoutSeconds;
        Environment = dto.Environment;
        Merchant = dto.Merchant != null ? new ClientQrPaymentsMerchantConfigurationDTO(dto.Merchant) : null;
        RecipientMessage = dto.RecipientMessage;
    }

    public ClientQrPaymentsConfigurationDTO(QrPaymentsConfiguration configuration)
        : this()
    {
        if (configuration == null)
        {
            throw new ArgumentNullException(nameof(configuration));
        }

        // The cast drops fractional seconds, so a 90.7-second timeout becomes 90.
        PaymentTimeoutSeconds = (int)configuration.PaymentTimeout.TotalSeconds;
        Environment = configuration.Environment;
        // Unlike the copy constructor, a missing merchant gives an empty merchant DTO rather than
        // null, and that DTO's ToConfiguration turns back into null because both of its fields are
        // empty.
        Merchant = configuration.Merchant != null ? new ClientQrPaymentsMerchantConfigurationDTO(configuration.Merchant) : new ClientQrPaymentsMerchantConfigurationDTO();
        RecipientMessage = (string)configuration.RecipientMessage;
    }

    public ClientQrPaymentsMerchantConfigurationDTO? Merchant { get; set; }

    public int? PaymentTimeoutSeconds { get; set; }

    public QrPaymentEnvironment? Environment { get; set; }

    public string? RecipientMessage { get; set; }

    internal QrPaymentsConfiguration ToConfiguration()
    {
        EnsureValidity();

        var paymentTimeout = PaymentTimeoutSeconds != null ? TimeSpan.FromSeconds(PaymentTimeoutSeconds.Value) : QrPaymentsConfiguration.DefaultPaymentTimeout;

        return new QrPaymentsConfiguration
        {
            PaymentTimeout = paymentTimeout,
            Environment = Environment,
            Merchant = Merchant?.ToConfiguration(),
            RecipientMessage = (QrPaymentRecipientMessage)RecipientMessage!
        };
    }

    public ClientQrPaymentsConfigurationDTO DeepClone()
    {
        return new(this);
    }

    object IDeepCloneable.DeepClone()
    {
        return DeepClone();
    }
}
