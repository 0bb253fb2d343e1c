/*
 * Maps the app's three text alignments one to one onto the ESC/POS library's alignments; any other
 * value throws InvalidEnumArgumentException.
 */
using WellaLio.Core.Printing;
using EscPos = CyroRex.EscPos;

namespace App.Receipts.Printing
{
  internal static class TextAlignmentMapper
  {
    public static EscPos.TextAlignment ToEscPosAlignment(this TextAlignment obj)
    {
      switch (obj)
      {
        case TextAlignment.Left:
          return EscPos.TextAlignment.Left;

        case TextAlignment.Center:
          return EscPos.TextAlignment.Center;

        case TextAlignment.Right:
          return EscPos.TextAlignment.Right;

        default:
          throw new System.ComponentModel.InvalidEnumArgumentException(nameof(obj), (int)obj, typeof(TextAlignment));
      }
    }
  }
}
