namespace WellaLio.Core.Printing.Models
{
    /// <summary>
    /// The numbers are the stored selector values; length limits come from each symbology.
    /// </summary>
    public enum BarcodeType
    {
        /// <summary>
        /// Barcode standard EAN-8.
        /// </summary>
        EAN8 = 0,

        /// <summary>
        /// Barcode standard EAN-13.
        /// </summary>
        EAN13 = 1,

        /// <summary>
        /// Barcode standard CODE128.
        /// <para>
        /// According to the standard, the code is of variable length. The requirement is that the code
        /// has a minimum of 2 characters and a maximum of 252 characters, where the first character has to be
        /// '|' and the fourth character has to be set C, A, or B according to internal representation coding
        /// of the barcode.
        /// </para>
        /// </summary>
        Code128 = 2,

        /// <summary>
        /// Barcode standard CODE39.
        /// <para>
        /// According to the standard the code is of variable length. A minimum of 1 character and
        /// a maximum of 255 characters are required.
        /// </para>
        /// </summary>
        Code39 = 3,

        /// <summary>
        /// Barcode standard CODE93.
        /// <para>
        /// According to the standard, the code is of variable length. A minimum of 1 character and
        /// a maximum of 255 characters are required.
        /// </para>
        /// </summary>
        Code93 = 4,

        /// <summary>
        /// Barcode standard ITF-14 (interleaved 2 of 5): digits only, an even count of them.
        /// </summary>
        Itf14 = 5
    }
}
