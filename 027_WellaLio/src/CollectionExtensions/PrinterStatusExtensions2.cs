/*
 * Derives a printer status and an optional paper status from a command response, and
 * GetPrinterStatusInfo combines the two into one object. Each method throws on a null response.
 */
using Protocol;
using System;

namespace CollectionExtensions;

internal static class PrinterStatusExtensions2
{
	public static global::WellaLio.PrinterStatusInfo GetPrinterStatusInfo(this CommandResponse response)
	{
		if (response == null)
		{
			throw new ArgumentNullException(Messages.Strings.Y());
		}
		global::WellaLio.Core.Data.PrinterStatus status = PrinterStatusExtensions2.GetPrinterStatus(response);
		global::System.Nullable<global::WellaLio.PrinterPaperStatus> paperStatus = PrinterStatusExtensions2.GetPaperStatus(response);
		return new global::WellaLio.PrinterStatusInfo(status, paperStatus);
	}

	public static global::WellaLio.Core.Data.PrinterStatus GetPrinterStatus(this CommandResponse response)
	{
		if (response == null)
		{
			throw new ArgumentNullException(Messages.Strings.Y());
		}
		// Only a true value of a nullable error flag counts, and null is treated like false. A
		// printer that is not ready is an error regardless of the other flags.
		if (!response.IsPrinterReady || response.IsPrinterInitializationInvalid == true || response.IsPrinterInErrorState == true)
		{
			return global::WellaLio.Core.Data.PrinterStatus.Error;
		}
		return global::WellaLio.Core.Data.PrinterStatus.Ready;
	}

	public static global::System.Nullable<global::WellaLio.PrinterPaperStatus> GetPaperStatus(this CommandResponse response)
	{
		if (response == null)
		{
			throw new ArgumentNullException(Messages.Strings.Y());
		}
		// Paper status is unknown only when all three flags are null. Once any one of them is
		// known, the missing ones count as false.
		if (!response.IsPrinterPaperCoverOpen.HasValue && !response.IsPrinterPaperLow.HasValue && !response.IsPrinterPaperEmpty.HasValue)
		{
			return null;
		}
		// The order of these checks sets the priority: cover open beats empty, and empty beats
		// low. So cover null, empty false and low true gives NearEnd.
		if (response.IsPrinterPaperCoverOpen == true)
		{
			return global::WellaLio.PrinterPaperStatus.CoverOpen;
		}
		if (response.IsPrinterPaperEmpty == true)
		{
			return global::WellaLio.PrinterPaperStatus.Empty;
		}
		if (response.IsPrinterPaperLow == true)
		{
			return global::WellaLio.PrinterPaperStatus.NearEnd;
		}
		return global::WellaLio.PrinterPaperStatus.Ready;
	}
}
