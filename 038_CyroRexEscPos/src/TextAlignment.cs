/*
 * Alignment byte for ESC a; SetTextAlignment throws for any value other than these three.
 */
namespace CyroRex.EscPos;

public enum TextAlignment : byte
{
    Left = 0,
    Center = 1,
    Right = 2
}
