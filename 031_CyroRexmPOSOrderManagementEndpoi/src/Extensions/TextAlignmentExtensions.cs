/*
 * Maps the model's text alignment enum to the ESC/POS library's enum, one named value to one named
 * value.
 */
using System.ComponentModel;
using CyroRex.EscPos;

namespace CyroRex.mPOS.OrderManagement.Endpoints.Generic.Extensions
{
    using TextAlignment = Models.TextAlignment;

    internal static class TextAlignmentExtensions
    {
        public static CyroRex.EscPos.TextAlignment ToEscPosTextAlignment(this TextAlignment self)
        {
            // Any value outside Left, Center and Right, such as a cast integer, throws
            // InvalidEnumArgumentException carrying that integer.
            return self switch
            {
                TextAlignment.Left => CyroRex.EscPos.TextAlignment.Left,
                TextAlignment.Center => CyroRex.EscPos.TextAlignment.Center,
                TextAlignment.Right => CyroRex.EscPos.TextAlignment.Right,
                _ => throw new InvalidEnumArgumentException("Neznáma hodnota", (int)self, typeof(TextAlignment)),
            };
        }
    }
}
