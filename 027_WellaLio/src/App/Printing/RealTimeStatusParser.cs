using CyroRex.EscPos;

namespace App.Printing;

/// <summary>
/// Reads the status byte an ESC/POS printer answers to a real-time status request: the fixed bits
/// tell a status byte from other data, the flag bits are kept and the rest dropped.
/// </summary>
internal static class RealTimeStatusParser
{
	// Bits 0, 1, 4 and 7 of every status byte are fixed: 0, 1, 1 and 0.
	private const byte FixedBitsMask = 0b1001_0011;
	private const byte FixedBitsValue = 0b0001_0010;

	public static bool IsValidResponse(byte status) => (status & FixedBitsMask) == FixedBitsValue;

	public static PrinterStatusFlags ParsePrinterStatus(byte status)
		=> (PrinterStatusFlags)status & (PrinterStatusFlags.DrawerKickOutPinHigh | PrinterStatusFlags.Offline);

	public static OfflineCauseFlags ParseOfflineCause(byte status)
		=> (OfflineCauseFlags)status & (OfflineCauseFlags.CoverOpen | OfflineCauseFlags.PaperFedByButton | OfflineCauseFlags.PrintingStopped | OfflineCauseFlags.ErrorOccurred);

	public static ErrorCauseFlags ParseErrorCause(byte status)
		=> (ErrorCauseFlags)status & (ErrorCauseFlags.AutoCutterError | ErrorCauseFlags.UnrecoverableError | ErrorCauseFlags.AutoRecoverableError);

	public static PaperRollSensorStatusFlags ParsePaperRollSensorStatus(byte status)
		=> (PaperRollSensorStatusFlags)status & (PaperRollSensorStatusFlags.PaperNearEnd | PaperRollSensorStatusFlags.PaperEnd);
}
