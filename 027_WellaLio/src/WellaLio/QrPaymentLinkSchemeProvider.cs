namespace WellaLio;

public enum QrPaymentLinkSchemeProvider
{
    /// <summary>
    /// This is the only member and its value is 0, so default is Payme.
    /// </summary>
    Payme,
}
