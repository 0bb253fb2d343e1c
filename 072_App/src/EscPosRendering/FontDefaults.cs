/*
 * Constant defaults for a font family name and a font file extension without a dot.
 */
namespace EscPosRendering
{
	internal static class FontDefaults
	{
		public const string DefaultFontFamily = "Consolas";

		public const string FontFileExtension = "ttf";
	}
}
