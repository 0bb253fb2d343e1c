/*
 * Mirrors PrinterStatusInfo for serialization under new property names, with Status becoming State
 * and PaperStatus becoming PaperState. ToPrinterStatusInfo rebuilds it, setting ErrorState through
 * an initializer rather than the constructor.
 */
using CommunityToolkit.Diagnostics;

namespace WellaLio.API.DTOs;

public sealed class PrinterStatusDTO
{
	public PrinterStatusDTO()
	{
	}

	public PrinterStatusDTO(PrinterStatusInfo info)
	{
		Guard.IsNotNull(info);

		this.State = info.Status;
		this.PaperState = info.PaperStatus;
		this.ErrorState = info.ErrorState;
	}

	public PrinterStatus State { get; set; }

	public PrinterPaperStatus? PaperState { get; set; }

	public PrinterErrorStatus? ErrorState { get; set; }

	public PrinterStatusInfo ToPrinterStatusInfo()
	{
		return new(this.State, this.PaperState)
		{
			ErrorState = this.ErrorState,
		};
	}
}
