/*
 * Renderer whose writer setup sends ESC/POS preamble commands to the stream before any content:
 * printer reset, then an optional Kanji mode cancel, then selection of the configured character
 * code table.
 */
using App.Printing;
using Conversions;
using CyroRex.EscPos;

namespace App.Printing2;

using static CyroRex.EscPos.EscPosPrinter;

internal sealed class EscPosStreamWriter : EscPosRenderer
{
	private readonly PrinterOptions parameters;

	public EscPosStreamWriter(PrinterOptions s) : base(s)
	{
		parameters = s ?? throw new ArgumentNullException(nameof(s));
	}

	protected override EscPosWriter CreateWriter(Stream s)
	{
		// The writer uses the configured encoding for text.
		var printer = new EscPosWriter(s, parameters.Encoding, "PlainText");
		printer.Write(InitPrinter);

		if (parameters.CancelKanjiCharacterMode)
		{
			printer.Write(CancelKanjiCharacterMode);
		}

		printer.Write(SetCharacterCodeTable(parameters.CodePage));

		return printer;
	}
}
