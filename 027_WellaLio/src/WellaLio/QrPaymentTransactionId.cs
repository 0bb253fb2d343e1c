namespace WellaLio;

public readonly struct QrPaymentTransactionId
{
}
