/*
 * Option byte sent by SetPdf417Type: 0 for a standard symbol, 1 for simplified.
 */
namespace CyroRex.EscPos;

public enum Pdf417Type
{
    Standard = 0,
    Simplified = 1
}
