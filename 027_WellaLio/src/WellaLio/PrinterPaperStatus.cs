namespace WellaLio;

/// <summary>
/// The state of a printer's paper, as far as the printer reports it.
/// </summary>
public enum PrinterPaperStatus
{
    Ready,
    NearEnd,
    Empty,
    CoverOpen,
    Jam,
}
