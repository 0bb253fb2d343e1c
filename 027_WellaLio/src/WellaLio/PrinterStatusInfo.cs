using WellaLio.Core.Data;

namespace WellaLio;

/// <summary>
/// A printer's status together with the state of its paper (null when the printer does not
/// report it).
/// </summary>
public sealed class PrinterStatusInfo
{
    /// <summary>A printer that answered and is ready.</summary>
    public static PrinterStatusInfo Online { get; } = new(PrinterStatus.Ready, null);

    /// <summary>A printer that could not be reached or reported an error.</summary>
    public static PrinterStatusInfo Offline { get; } = new(PrinterStatus.Error, null);

    /// <summary>No printer status is available.</summary>
    public static PrinterStatusInfo NotAvailable { get; } = new(PrinterStatus.Unknown, null);

    public PrinterStatusInfo(PrinterStatus status, PrinterPaperStatus? paperStatus)
    {
        Status = status;
        PaperStatus = paperStatus;
    }

    public PrinterStatus Status { get; }

    public PrinterPaperStatus? PaperStatus { get; }

    public PrinterErrorStatus? ErrorState { get; init; }

    public override string ToString() => $"{{ Status = {Status}, PaperStatus = {PaperStatus} }}";
}
