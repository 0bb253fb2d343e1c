/*
 * The shape of a zone item; Circle is zero and so the default.
 */
namespace CyroRex.mPOS.Core.Models
{
    public enum ZoneItemShape
    {
        Circle = 0x00,
        Rectangle = 0x01
    }
}
