using System;
using System.Linq;
using App.Printing;
using Conversions;
using PdfSharpCore.Fonts;
using FontStyle = SixLabors.Fonts.FontStyle;

namespace EscPosRendering
{
    /// <summary>
    /// Resolves the PDF document's fonts from the font files the font provider holds: a family it does not hold
    /// falls back to the receipt font, and the face is picked by style (Regular when the family lacks it, with
    /// bold or italic then simulated).
    /// </summary>
    internal sealed class PdfFontResolver : IFontResolver
    {
        private const char Separator = '|';

        private readonly string fontName;
        private readonly IFontProvider fontProvider;

        public PdfFontResolver(string fontName, IFontProvider fontProvider)
        {
            this.fontName = fontName ?? throw new ArgumentNullException(nameof(fontName));
            this.fontProvider = fontProvider ?? throw new ArgumentNullException(nameof(fontProvider));
        }

        public string DefaultFontName => fontName;

        public FontResolverInfo ResolveTypeface(string familyName, bool isBold, bool isItalic)
        {
            var family = fontProvider.FindFamily(familyName) ?? fontProvider.FindFamily(fontName);
            if (family == null)
                return null;

            var style = isBold ? (isItalic ? FontStyle.BoldItalic : FontStyle.Bold) : (isItalic ? FontStyle.Italic : FontStyle.Regular);
            var face = family.Fonts.FirstOrDefault(f => f.Style == style) ?? family.Fonts.FirstOrDefault(f => f.Style == FontStyle.Regular);
            if (face == null)
                return null;

            // The face name carries what FindFont needs to find the same file again in GetFont.
            var faceName = string.Join(Separator, family.Name, face.Source, face.FileName, face.Style.ToString());
            return new FontResolverInfo(faceName, isBold && face.Style != style, isItalic && face.Style != style);
        }

        public byte[] GetFont(string faceName)
        {
            var parts = faceName.Split(Separator);
            var face = fontProvider.FindFont(parts[0], parts[1], parts[2], Enum.Parse<FontStyle>(parts[3]));
            return face?.ReadResourceBytes();
        }
    }
}
