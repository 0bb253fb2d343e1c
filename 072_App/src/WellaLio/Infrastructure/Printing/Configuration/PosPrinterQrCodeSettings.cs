/*
 * Mutable holder for the ESC/POS QR code mode and a margin flag.
 */
namespace WellaLio.Infrastructure.Printing.Configuration
{
	public sealed class PosPrinterQrCodeSettings
	{
		public EscPosQrCodeMode Mode { get; set; }

		public bool EnableMargin { get; set; }
	}
}
