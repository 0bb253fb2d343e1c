/*
 * The action applied in a tickets update; Default is zero and the only other member is Move.
 */
namespace CyroRex.mPOS.Core.Models
{
    public enum TicketsUpdateAction
    {
        Default = 0x00,
        Move = 0x01
    }
}
