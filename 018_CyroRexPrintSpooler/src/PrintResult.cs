/*
 * Lists print outcomes: zero is success, and each other value names the spooler step that failed.
 */
namespace CyroRex.PrintSpooler
{
    public enum PrintResult
    {
        Success = 0,
        PrinterNotOpened,
        PrinterNotClosed,
        DocumentNotOpened,
        DocumentNotClosed,
        DocumentPageNotOpened,
        DocumentPageNotClosed,
        DocumentPageWriteError,
        DocumentPageWriteLengthError
    }
}
