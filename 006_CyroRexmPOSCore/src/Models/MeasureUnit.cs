/*
 * Metric units of weight, volume and length, numbered 0 to 9; g is zero and so the default.
 */
namespace CyroRex.mPOS.Core.Models
{
    public enum MeasureUnit
    {
        g = 0x00,
        dag = 0x01,
        kg = 0x02,
        ml = 0x03,
        dl = 0x04,
        l = 0x05,
        mm = 0x06,
        cm = 0x07,
        dm = 0x08,
        m = 0x09
    }
}
