namespace WellaLio.Core.Data
{
    /// <summary>
    /// The numbers are the stored values; Other covers identifiers that fit none of the first
    /// three.
    /// </summary>
    public enum CustomerIdType
    {
        ICO = 0,

        DIC = 1,

        ICDPH = 2,

        /// <summary>
        /// Ostatne (napr. ЕИК)
        /// </summary>
        Other = 3
    }
}
