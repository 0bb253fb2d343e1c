/*
 * Extends the base printer settings with POS printer options, defaulting to 42 characters per
 * line, code page table 18, inversion allowed and a code page name taken from the string table.
 * The logo, QR code and drawer sub-settings are created once with the object and exposed through
 * getters only, so callers change their properties rather than replacing them.
 */
using System;
using App.Resources;

namespace WellaLio.Infrastructure.Printing.Configuration
{
	public sealed class PosPrinterSettings : PrinterSettings
	{
		private uint _charactersPerLine = 42;
		private string _codePageName;
		private byte _codePageTableNumber = 18;
		/// <summary>
		/// Left at zero unless set, so no extra feed lines by default.
		/// </summary>
		private uint _feedLinesCount;
		private EscPosFont _font;
		private bool _allowInversion = true;
		private readonly PosPrinterLogoSettings _logo = new PosPrinterLogoSettings();
		private readonly PosPrinterQrCodeSettings _qrCode = new PosPrinterQrCodeSettings();
		private readonly PosPrinterDrawerSettings _drawer = new PosPrinterDrawerSettings();

		public PosPrinterSettings()
		{
			CharactersPerLine = 42;
			// The name field has no initializer, so it stays null until this line runs.
			CodePageName = StringTable.GetString204();
			CodePageTableNumber = 18;
			AllowInversion = true;
		}

		public string CodePageName
		{
			get { return _codePageName; }
			set { _codePageName = value; }
		}

		public byte CodePageTableNumber
		{
			get { return _codePageTableNumber; }
			set { _codePageTableNumber = value; }
		}

		public uint CharactersPerLine
		{
			get { return _charactersPerLine; }
			set
			{
				// Only zero throws; there is no upper bound, so a value such as 10000 is stored as
				// is.
				if (value == 0)
				{
					throw new ArgumentOutOfRangeException(StringTable.GetString52());
				}

				_charactersPerLine = value;
			}
		}

		public uint FeedLinesCount
		{
			get { return _feedLinesCount; }
			set { _feedLinesCount = value; }
		}

		public EscPosFont Font
		{
			get { return _font; }
			set { _font = value; }
		}

		public bool AllowInversion
		{
			get { return _allowInversion; }
			set { _allowInversion = value; }
		}

		public PosPrinterLogoSettings Logo
		{
			get { return _logo; }
		}

		public PosPrinterQrCodeSettings QrCode
		{
			get { return _qrCode; }
		}

		public PosPrinterDrawerSettings Drawer
		{
			get { return _drawer; }
		}
	}
}
