using Conversions;
using WellaLio;
using CyroRex.EscPos;
using System.Text;
using WellaLio.Configuration;

namespace App.Printing;

#pragma warning disable 1591 // Missing XML comment for publicly visible type or member

/// <summary>
/// Printer settings for one receipt printer: text encoding, printer code page and whether kanji
/// character mode is cancelled.
/// </summary>
internal record PrinterOptions : PrinterOptionsBase
{
	#region Properties (3)

	public Encoding Encoding { get; init; }

	public CharacterCodeTables CodePage { get; init; }

	public bool CancelKanjiCharacterMode { get; init; }

	#endregion Properties

	#region Factory methods (1)

	/// <summary>
	/// Throws <see cref="ArgumentNullException"/> if <paramref name="config"/> is <b>null</b>.
	/// </summary>
	/// <param name="config">The printers configuration that contains the code page for the POS printer and the corresponding code page table number.</param>
	/// <remarks>The <see cref="Encoding" /> property is set from the <see cref="PosPrinterConfiguration.CodePageName" /> property of the provided <paramref name="config" />.</remarks>
	public static PrinterOptions FromConfiguration(PrintersConfiguration config) => Create(config, static config =>
	{
		if (config == null)
			throw new ArgumentNullException(nameof(config));
		PosPrinterConfiguration pos = config.Pos;
		// Throws if the configured code page name is not a known or registered encoding.
		Encoding encoding = System.Text.Encoding.GetEncoding(pos.CodePageName);
		return new PrinterOptions
		{
			Encoding = encoding,
			CodePage = (CharacterCodeTables)pos.CodePageTableNumber
		};
	});

	#endregion Factory methods

	/// <summary>
	/// Defaults used when the options are not built from configuration; FromConfiguration sets only
	/// Encoding and CodePage, so CancelKanjiCharacterMode keeps this true.
	/// </summary>
	public PrinterOptions() : base()
	{
		Encoding = Encoding.GetEncoding(PosPrinterConfiguration.DefaultCodePageName);
		CodePage = (CharacterCodeTables)PosPrinterConfiguration.DefaultCodePageTableNumber;
		CancelKanjiCharacterMode = true;
	}
}
