/*
 * Finds a font face by family name, then within that family requires an ordinal match of source,
 * bare file name and style; otherwise returns null.
 */
using EscPosRendering;

namespace Conversions;

internal static class FontLookupExtensions
{
	internal static FontFace? FindFont(this IFontProvider provider, string familyName, string source, string filePath, SixLabors.Fonts.FontStyle style)
	{
		var family = provider.FindFamily(familyName);
		if (family != null)
		{
			// Directories in filePath are dropped before comparing.
			return family.Fonts.FirstOrDefault(font =>
				StringComparer.Ordinal.Equals(font.Source, source)
				&& StringComparer.Ordinal.Equals(font.FileName, Path.GetFileName(filePath))
				&& font.Style == style);
		}

		return null;
	}
}
