/*
 * Lists the test print modes, coded as the ASCII digit characters '1', '2' and '3'.
 */
namespace CyroRex.EscPos.Models
{
    public enum TestPrintMode
    {
        HexadecimalDump = 49,
        SelfTestPrinting = 50,
        RollingPatternPrint = 51
    }
}
