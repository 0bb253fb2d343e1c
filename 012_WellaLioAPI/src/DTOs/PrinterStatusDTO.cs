/*
 * Exposes the printer state and an optional paper state. The internal Create factory copies both
 * values from a PrinterStatusInfo model.
 */
namespace WellaLio.API.DTOs;

public sealed class PrinterStatusDTO
{
    public PrinterStatus State { get; set; }

    public PrinterPaperStatus? PaperState { get; set; }

    internal static PrinterStatusDTO Create(PrinterStatusInfo model) => new()
    {
        State = model.State,
        PaperState = model.PaperState
    };

    public PrinterStatusDTO()
    { }
}
