/// <summary>
/// Predstavuje typ udalosti dostupnosti sieťového rozhra.
/// </summary>
public enum NetworkEvent
{
    /// <summary>
    /// Sieťove zariadenie je dostupné.
    /// </summary>
    Available,

    /// <summary>
    /// Sieťove zariadenie nie je dostupné.
    /// </summary>
    NotAvailable,

    /// <summary>
    /// Sieťove zariadenie zmenilo adresu.
    /// </summary>
    AddressChanged
}
