namespace WellaLio;

internal enum QrPaymentLinkSchemeProvider
{
    Payme,
}
