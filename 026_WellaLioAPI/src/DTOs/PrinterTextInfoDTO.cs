/*
 * Copies a PrinterTextInfo's layout and characters per line into a serializable form; a null info
 * throws through Guard.IsNotNull.
 */
using CommunityToolkit.Diagnostics;

namespace WellaLio.API.DTOs;

public sealed class PrinterTextInfoDTO
{
	public PrinterTextInfoDTO()
	{
	}

	public PrinterTextInfoDTO(PrinterTextInfo info)
	{
		Guard.IsNotNull(info);

		this.Layout = info.Layout;
		this.CharactersPerLine = info.CharactersPerLine;
	}

	public PrinterTextLayout Layout { get; set; }

	public uint? CharactersPerLine { get; set; }
}
