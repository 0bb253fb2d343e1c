namespace WellaLio;

public readonly struct QrPaymentRecipientMessage
{
}
