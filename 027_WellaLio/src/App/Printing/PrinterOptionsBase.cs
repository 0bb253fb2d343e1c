using WellaLio.Configuration;
using WellaLio.Core.Printing.Models;

namespace App.Printing;

/// <summary>
/// The receipt layout settings of the POS printer that every ESC/POS dialect shares: font, line
/// width, feed after the document, inversion, logo and QR code.
/// </summary>
internal abstract record PrinterOptionsBase
{
	public EscPosFont Font { get; init; } = PosPrinterConfiguration.DefaultFont;

	public int CharactersPerLine { get; init; } = (int)PosPrinterConfiguration.DefaultCharactersPerLine;

	public int FeedLinesAfterDocument { get; init; } = PosPrinterConfiguration.DefaultFeedLineCount;

	public bool AllowInversion { get; init; } = PosPrinterConfiguration.DefaultAllowInversion;

	public ILogo Logo { get; init; } = new LogoOptions(PosPrinterLogoConfiguration.DefaultEnabled, PosPrinterLogoConfiguration.DefaultMemoryAddress, LogoSize.Normal);

	public PosPrinterQrCodeConfiguration QrCode { get; init; } = new();

	/// <summary>
	/// Creates the options of a dialect with <paramref name="create"/> and sets the shared settings
	/// from the POS printer configuration.
	/// </summary>
	protected static T Create<T>(PrintersConfiguration config, Func<PrintersConfiguration, T> create) where T : PrinterOptionsBase
	{
		PrinterOptionsBase options = create(config);
		PosPrinterConfiguration pos = config.Pos;
		// EscPosLogoMode and LogoSize have the same members and values.
		return (T)(options with
		{
			Font = pos.Font,
			CharactersPerLine = (int)pos.CharactersPerLine,
			FeedLinesAfterDocument = pos.FeedLinesCount,
			AllowInversion = pos.AllowInversion,
			Logo = new LogoOptions(pos.Logo.Enabled, pos.Logo.MemoryAddress, (LogoSize)pos.Logo.Mode),
			QrCode = pos.QrCode with { },
		});
	}
}
