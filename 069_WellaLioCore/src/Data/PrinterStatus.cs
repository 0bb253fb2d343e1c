/*
 * Printer status, where Unknown is the zero default.
 */
namespace WellaLio.Core.Data
{
    public enum PrinterStatus
    {
        Unknown = 0,
        Ready = 1,
        Error = 2
    }
}
