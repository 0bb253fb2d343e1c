/*
 * Named byte constants for ASCII control codes 0 to 31 plus DEL (127). MasungPrinter uses STX and
 * ETX to bound QR content, and ESC, FS, GS, DLE and LF have the same values as the prefixes and
 * line feed written as literals in EscPosPrinter.
 */
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.EscPos;

[SuppressMessage("ReSharper", "InconsistentNaming")]
public class WhiteSpaceChars
{
    public const byte
        NUL = 0,
        SOH = 1,
        STX = 2,
        ETX = 3,
        EOT = 4,
        ENQ = 5,
        ACK = 6,
        BEL = 7,
        BS = 8,
        TAB = 9,
        LF = 10,
        VT = 11,
        FF = 12,
        CR = 13,
        SO = 14,
        SI = 15,
        DLE = 16,
        DC1 = 17,
        DC2 = 18,
        DC3 = 19,
        DC4 = 20,
        NAK = 21,
        SYN = 22,
        ETB = 23,
        CAN = 24,
        EM = 25,
        SUB = 26,
        ESC = 27,
        FS = 28,
        GS = 29,
        RS = 30,
        US = 31,
        DEL = 127;
}
