/*
 * Horizontal placement of a piece of text: left, center or right.
 */
namespace CyroRex.mPOS.OrderManagement.Endpoints.Generic.Models
{
    internal enum TextAlignment
    {
        Left,
        Center,
        Right
    }
}
