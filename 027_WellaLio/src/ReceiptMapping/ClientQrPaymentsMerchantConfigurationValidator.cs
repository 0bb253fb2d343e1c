/*
 * Validates the merchant settings for QR payments. A null IBAN or name skips its rules, and the
 * name's format check runs only once the name is non-empty.
 */
using FluentValidation;

namespace ReceiptMapping;

internal sealed class ClientQrPaymentsMerchantConfigurationValidator : WellaLio.Validation.FluentValidator<WellaLio.Configuration.DTOs.ClientQrPaymentsMerchantConfigurationDTO>
{
    public ClientQrPaymentsMerchantConfigurationValidator()
    {
        RuleFor(s => s.Iban)
            .Must(WellaLio.Iban.IsValid)
            .WithMessage("Invalid IBAN.")
            .When(s => s.Iban != null);

        RuleFor(s => s.Name).MaximumLength(70)
            .When(s => s.Name != null)
            .WithMessage($"The name can contain maximum of {70} characters.");

        // Only a non-null empty name fails here, and null is accepted, so a name that is left out
        // has to be sent as null rather than as an empty string.
        RuleFor(s => s.Name).NotEmpty()
            .WithMessage("Merchant name cannot be empty.")
            .When(s => s.Name != null);

        RuleFor(s => s.Name).Must(WellaLio.QrPaymentMerchantName.IsValid)
            .WithMessage("Invalid merchant name.")
            .When(s => !string.IsNullOrEmpty(s.Name));
    }

    public static ClientQrPaymentsMerchantConfigurationValidator Instance { get; } = new();
}
