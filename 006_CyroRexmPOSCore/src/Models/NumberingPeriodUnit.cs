/*
 * The period a numbering runs over; Day is zero and so the default.
 */
namespace CyroRex.mPOS.Core.Models
{
    public enum NumberingPeriodUnit
    {
        Day = 0x00,
        Month = 0x01,
        Year = 0x02
    }
}
