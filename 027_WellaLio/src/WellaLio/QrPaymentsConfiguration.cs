using System;

namespace WellaLio;

/// <summary>
/// Settings of QR payments: the merchant paid, how long a payment waits, the payment server's
/// environment (null: taken from the certificate) and the default message for the recipient.
/// </summary>
public sealed class QrPaymentsConfiguration
{
    public static TimeSpan DefaultPaymentTimeout { get; } = TimeSpan.FromMinutes(5);

    public QrPaymentsConfiguration()
    {
    }

    public QrPaymentsConfiguration(QrPaymentsConfiguration configuration)
    {
        if (configuration == null)
        {
            throw new ArgumentNullException(nameof(configuration));
        }

        Merchant = configuration.Merchant;
        PaymentTimeout = configuration.PaymentTimeout;
        Environment = configuration.Environment;
        RecipientMessage = configuration.RecipientMessage;
    }

    public QrPaymentMerchant? Merchant { get; init; }

    public TimeSpan PaymentTimeout { get; init; } = DefaultPaymentTimeout;

    public QrPaymentEnvironment? Environment { get; init; }

    public QrPaymentRecipientMessage RecipientMessage { get; init; }

    public override string ToString() =>
        $"{{ Merchant = {Merchant}, PaymentTimeout = {PaymentTimeout}, Environment = {Environment}, RecipientMessage = {RecipientMessage} }}";
}
