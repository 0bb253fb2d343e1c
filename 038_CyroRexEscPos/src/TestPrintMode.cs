/*
 * Test print modes as ASCII '1' to '3' (49 to 51), the last byte of TestPrint.
 */
namespace CyroRex.EscPos;

public enum TestPrintMode
{
    HexadecimalDump = '1',
    SelfTestPrinting = '2',
    RollingPatternPrint = '3'
}
