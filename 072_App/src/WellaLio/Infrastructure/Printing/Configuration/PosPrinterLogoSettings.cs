/*
 * Mutable holder for the logo printing flag, its byte memory address and its ESC/POS mode.
 */
namespace WellaLio.Infrastructure.Printing.Configuration
{
	public sealed class PosPrinterLogoSettings
	{
		public bool Enabled { get; set; }

		public byte MemoryAddress { get; set; }

		public EscPosLogoMode Mode { get; set; }
	}
}
