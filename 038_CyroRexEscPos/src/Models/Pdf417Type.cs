/*
 * Lists the PDF417 symbol variants: standard is numbered 0 and simplified is numbered 1.
 */
namespace CyroRex.EscPos.Models
{
    public enum Pdf417Type
    {
        Standard = 0,
        Simplified = 1
    }
}
