namespace WellaLio;

internal readonly struct QrPaymentTransactionId
{
}
