using System;

namespace WellaLio.Core.Printing
{
    /// <summary>
    /// Involves text style and format definitions.
    /// </summary>
    [Flags]
    public enum TextFormats
    {
        None = 0,

        /// <summary>
        /// Using bold characters.
        /// </summary>
        Bold = 0b0001,

        /// <summary>
        /// Using underlined characters.
        /// </summary>
        Underlined = 0b0010,

        /// <summary>
        /// Prints double width characters.
        /// </summary>
        DoubleWidth = 0b0100,

        /// <summary>
        /// Prints double height characters.
        /// </summary>
        DoubleHeight = 0b1000,

        /// <summary>
        /// Prints inverted characters (white over black).
        /// </summary>
        Inverted = 0b10000
    }
}
