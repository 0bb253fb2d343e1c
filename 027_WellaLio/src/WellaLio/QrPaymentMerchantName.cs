namespace WellaLio;

public readonly struct QrPaymentMerchantName
{
}
