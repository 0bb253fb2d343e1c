using EscPosRendering;

namespace App.Printing;

/// <summary>
/// A font family: its name and its font files.
/// </summary>
internal sealed class FontFamily
{
    public FontFamily(string name, IReadOnlyList<FontFace> fonts)
    {
        Name = name;
        Fonts = fonts;
    }

    public string Name { get; }

    public IReadOnlyList<FontFace> Fonts { get; }
}
