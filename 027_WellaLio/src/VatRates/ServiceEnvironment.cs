namespace VatRates;

internal enum ServiceEnvironment
{
    /// <summary>
    /// Integration is 0, so an unset ServiceEnvironment means Integration.
    /// </summary>
    Integration,
    Production,
}
