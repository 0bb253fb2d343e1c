/*
 * Holds a single settable flag, ReadPrinterCts, with no logic.
 */
using System.IO.Ports;

namespace Protocol;

internal sealed class PrinterState
{
    public bool ReadPrinterCts { get; set; }
}
