/*
 * Code 128 character set letters whose values are the ASCII codes 65, 66 and 67.
 */
namespace CyroRex.EscPos;

public enum Code128BarcodeCharacterSet
{
    CodeA = 'A',
    CodeB = 'B',
    CodeC = 'C'
}
