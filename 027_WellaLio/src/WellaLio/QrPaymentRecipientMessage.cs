namespace WellaLio;

internal readonly struct QrPaymentRecipientMessage
{
}
