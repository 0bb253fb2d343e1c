/*
 * Adds a 42-column row length constant and a one-byte beep command, RS (30).
 */
namespace CyroRex.EscPos;

public class Srp350Printer : EscPosPrinter
{
    public const uint RowLength = 42;

    public static byte[] Beep => [30];
}
