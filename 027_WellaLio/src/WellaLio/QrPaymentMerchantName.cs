namespace WellaLio;

internal readonly struct QrPaymentMerchantName
{
}
