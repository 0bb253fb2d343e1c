/*
 * Holds the merchant IBAN and name as plain strings for client configuration and maps them to and
 * from QrPaymentMerchant. Both constructors accept null and then leave the fields null.
 * ToConfiguration validates first and returns null when both fields are null or empty.
 */
using WellaLio.Validation;
using ReceiptMapping;

namespace WellaLio.Configuration.DTOs;

public sealed class ClientQrPaymentsMerchantConfigurationDTO : ValidatableObject, IDeepCloneable<ClientQrPaymentsMerchantConfigurationDTO>
{
    public ClientQrPaymentsMerchantConfigurationDTO()
        : base(ClientQrPaymentsMerchantConfigurationValidator.Instance)
    {
    }

    public ClientQrPaymentsMerchantConfigurationDTO(ClientQrPaymentsMerchantConfigurationDTO? dto)
        : this()
    {
        Iban = dto?.Iban;
        Name = dto?.Name;
    }

    public ClientQrPaymentsMerchantConfigurationDTO(QrPaymentMerchant? configuration)
        : this()
    {
        var iban = configuration?.Iban;
        // The null-conditional access makes this value nullable, so it is converted to a string
        // only when a source merchant is present.
        Iban = iban.HasValue ? (string)iban.Value : null;
        var name = configuration?.Name;
        Name = name.HasValue ? (string)name.Value : null;
    }

    public string? Iban { get; set; }

    public string? Name { get; set; }

    internal QrPaymentMerchant? ToConfiguration()
    {
        EnsureValidity();

        if (string.IsNullOrEmpty(Iban) && string.IsNullOrEmpty(Name))
        {
            return null;
        }

        // This is reached only when at least one of the two fields is non-empty.
        return new QrPaymentMerchant((Iban)Iban!, (QrPaymentMerchantName)Name!);
    }

    public ClientQrPaymentsMerchantConfigurationDTO DeepClone()
    {
        return new(this);
    }

    object IDeepCloneable.DeepClone()
    {
        return DeepClone();
    }
}
