/*
 * Copies a PrinterInfo's connection and text details into a serializable form, wrapping Text in
 * PrinterTextInfoDTO only when it is not null.
 */
using CommunityToolkit.Diagnostics;

namespace WellaLio.API.DTOs;

public sealed class PrinterInfoDTO
{
	public PrinterInfoDTO()
	{
	}

	public PrinterInfoDTO(PrinterInfo info)
	{
		Guard.IsNotNull(info);

		this.Connection = info.Connection;
		this.Text = info.Text == null
			? null
			: new PrinterTextInfoDTO(info.Text);
	}

	public PosPrinterConnection? Connection { get; set; }

	public PrinterTextInfoDTO? Text { get; set; }
}
