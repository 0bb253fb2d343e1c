/*
 * Validates client QR payment settings and skips each rule while its field is null, so an empty
 * configuration passes. A merchant that is set is checked by the shared merchant validator
 * instance.
 */
using FluentValidation;

namespace ReceiptMapping;

internal sealed class ClientQrPaymentsConfigurationValidator : WellaLio.Validation.FluentValidator<WellaLio.Configuration.DTOs.ClientQrPaymentsConfigurationDTO>
{
    public ClientQrPaymentsConfigurationValidator()
    {
        RuleFor(s => s.PaymentTimeoutSeconds).GreaterThan(0)
            .When(s => s.PaymentTimeoutSeconds is not null);

        RuleFor(s => s.Merchant).SetValidator(ClientQrPaymentsMerchantConfigurationValidator.Instance)
            .When(s => s.Merchant is not null);

        RuleFor(s => s.RecipientMessage).MaximumLength(140)
            .When(s => s.RecipientMessage is not null);

        // An empty message skips this format check but still passes the 140-character limit above,
        // which applies to any non-null value.
        RuleFor(s => s.RecipientMessage).Must(WellaLio.QrPaymentRecipientMessage.IsValid)
            .WithMessage("Invalid recipient message.")
            .When(s => !string.IsNullOrEmpty(s.RecipientMessage));
    }

    public static ClientQrPaymentsConfigurationValidator Instance { get; } = new();
}
