/*
 * Holds the per-printer options that drive ESC/POS rendering: line width, feed count, font,
 * inversion, code table, text encoding, and nested QR, logo and drawer settings. FromSettings
 * builds a profile from configuration and resolves the encoding by code-page name. ApplyOptions
 * then overlays per-job overrides onto drawer and logo, the only properties that can change after
 * construction. DeepClone gives a copy whose nested settings are independent.
 */
using System;
using System.Text;

using App.Resources;
using WellaLio.Core.Printing;
using WellaLio.Core.Printing.Models;
using WellaLio.Infrastructure.Printing.Configuration;

namespace EscPosRendering
{
	internal sealed class PrinterProfile : IDeepCloneable<PrinterProfile>, IDeepCloneable
	{
		#region Constructors

		public PrinterProfile(uint charactersPerLine, uint feedLinesCount, EscPosFont font, bool allowInversion,
			byte codePageTableNumber, Encoding encoding, QrCodeSettings qrCode, LogoSettings logo, DrawerSettings drawer)
		{
			// A width of zero is rejected because the writer sizes lines from it, as in the
			// separator rule; feedLinesCount may be zero, which only means no extra line breaks at
			// the end.
			if (charactersPerLine == 0)
			{
				throw new ArgumentOutOfRangeException(StringTable.GetString7());
			}

			CharactersPerLine = charactersPerLine;
			FeedLinesCount = feedLinesCount;
			Font = font;
			AllowInversion = allowInversion;
			CodePageTableNumber = codePageTableNumber;
			Encoding = encoding ?? throw new ArgumentNullException(StringTable.GetString8());
			QrCode = qrCode ?? throw new ArgumentNullException(StringTable.GetString9());
			Logo = logo ?? throw new ArgumentNullException(StringTable.GetString10());
			Drawer = drawer ?? throw new ArgumentNullException(StringTable.GetString11());
		}

		#endregion Constructors

		#region Properties

		public uint CharactersPerLine { get; }

		public uint FeedLinesCount { get; }

		public EscPosFont Font { get; }

		public bool AllowInversion { get; }

		public byte CodePageTableNumber { get; }

		public Encoding Encoding { get; }

		public QrCodeSettings QrCode { get; }

		/// <summary>
		/// ApplyOptions replaces Logo and Drawer with new objects rather than mutating them, so
		/// earlier clones and references keep their old values.
		/// </summary>
		public LogoSettings Logo { get; private set; }

		public DrawerSettings Drawer { get; private set; }

		#endregion Properties

		#region Methods

		/// <summary>
		///   Applies the custom printing options.
		/// </summary>
		/// <param name="options">The options.</param>
		public void ApplyOptions(PosPrintingOptions options)
		{
			if (options is null)
			{
				throw new ArgumentNullException(nameof(options));
			}

			// Options with nothing set leave the profile unchanged.
			if (options.GetIsEmpty())
			{
				return;
			}

			bool? openDrawer = options.OpenDrawer;

			if (openDrawer.HasValue)
			{
				// Only the enabled flag is overridden; the configured connector pin is kept.
				this.Drawer = new DrawerSettings(openDrawer.Value, Drawer.Connector);
			}

			bool? printLogo = options.PrintLogo;
			byte? logoMemoryAddress = options.LogoMemoryAddress;

			// Logo values are merged field by field: e.g. PrintLogo true with no address keeps the
			// configured address, and the logo size is always kept.
			if (printLogo.HasValue || logoMemoryAddress.HasValue)
			{
				bool canPrintLogo = printLogo ?? Logo.PrintLogo;
				byte memoryAddress = logoMemoryAddress ?? Logo.LogoMemoryAddress;
				LogoSize size = Logo.LogoSize;

				this.Logo = new LogoSettings(canPrintLogo, memoryAddress, size);
			}
		}

		/// <summary>
		///   Creates POS printer settings from the specified printer settings.
		/// </summary>
		/// <param name="printerSettings">The printer settings.</param>
		/// <returns>Newly created <see cref="PrinterProfile" />.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="printerSettings" /> is <see langword="null" />.</exception>
		/// <exception cref="InvalidOperationException">Invalid code page number.</exception>
		public static PrinterProfile FromSettings(PosPrinterSettings printerSettings)
		{
			if (printerSettings is null)
			{
				throw new ArgumentNullException(nameof(printerSettings));
			}

			Encoding encoding;

			try
			{
				// Any failure to resolve the code-page name, whether the name is unknown or
				// something else goes wrong, is rethrown as InvalidOperationException with the
				// original as inner exception.
				encoding = Encoding.GetEncoding(printerSettings.CodePageName);
			}
			catch (Exception ex)
			{
				throw new InvalidOperationException($"Invalid code page number \"{printerSettings.CodePageName}\".", ex);
			}

			var qrCodeOptions = new QrCodeSettings(printerSettings.QrCode.Mode, printerSettings.QrCode.EnableMargin);

			var logoPrinterSettings = printerSettings.Logo;
			var logoOptions = new LogoSettings(logoPrinterSettings.Enabled, logoPrinterSettings.MemoryAddress,
				EscPosLogoModeMapper.ToLogoSize(logoPrinterSettings.Mode));

			var drawerOptions = new DrawerSettings(printerSettings.Drawer.Enabled, DrawerPinMapper.ToConnector(printerSettings.Drawer.Pin));

			return new PrinterProfile(
				printerSettings.CharactersPerLine,
				printerSettings.FeedLinesCount,
				printerSettings.Font,
				printerSettings.AllowInversion,
				printerSettings.CodePageTableNumber,
				encoding,
				qrCodeOptions,
				logoOptions,
				drawerOptions);
		}

		#endregion Methods

		#region IDeepCloneable<PrinterProfile>

		/// <inheritdoc />
		public PrinterProfile DeepClone()
		{
			// Nested settings are cloned, but both profiles share the same Encoding instance.
			return new PrinterProfile(CharactersPerLine, FeedLinesCount, Font, AllowInversion, CodePageTableNumber, Encoding,
				QrCode.DeepClone(), Logo.DeepClone(), Drawer.DeepClone());
		}

		#endregion IDeepCloneable<PrinterProfile>

		#region IDeepCloneable

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}

		#endregion IDeepCloneable
	}
}
