/*
 * Image scaling byte; Quadruple is 3, the sum of DoubleWidth and DoubleHeight.
 */
namespace CyroRex.EscPos;

public enum NVImageMode
{
    Normal = 0,
    DoubleWidth = 1,
    DoubleHeight = 2,
    Quadruple = 3
}
