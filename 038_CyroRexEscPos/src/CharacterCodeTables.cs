/*
 * Code page numbers sent as n in SetCharacterCodeTable's ESC t command; the values are sparse, so
 * only the listed numbers have names, and 255 is the named user-defined page.
 */
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.EscPos;

[SuppressMessage("ReSharper", "InconsistentNaming")]
public enum CharacterCodeTables
    : byte
{
    PC437 = 0,
    Katakana = 1,
    PC850 = 2,
    PC860 = 3,
    PC863 = 4,
    PC865 = 5,
    WPC1252 = 16,
    PC866 = 17,
    PC852 = 18,
    PC858 = 19,
    ISO8859_2 = 39,
    ISO8859_15 = 40,
    WPC1250 = 45,
    WPC1251 = 46,
    WPC1253 = 47,
    WPC1254 = 48,
    WPC1255 = 49,
    WPC1256 = 50,
    WPC1257 = 51,
    WPC1258 = 52,
    UserDefinedPage = 255
}
