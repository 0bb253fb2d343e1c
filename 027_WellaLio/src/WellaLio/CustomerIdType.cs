namespace WellaLio;

/// <summary>
/// Zoznam typov identifikátorov zákazníka.
/// </summary>
public enum CustomerIdType
{
    /// <summary>
    /// IČO.
    /// </summary>
    ICO,

    /// <summary>
    /// DIČ.
    /// </summary>
    DIC,

    /// <summary>
    /// IČDPH.
    /// </summary>
    ICDPH,

    /// <summary>
    /// Iná hodnota.
    /// </summary>
    Other
}
