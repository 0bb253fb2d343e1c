namespace WellaLio;

public enum QrPaymentEnvironment
{
    /// <summary>
    /// Integration is 0, so an unset value means Integration, not Production.
    /// </summary>
    Integration,
    Production,
}
