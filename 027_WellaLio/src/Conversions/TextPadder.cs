namespace Conversions;

internal static class TextPadder
{
    /// <summary>
    /// Pads the text with spaces on the left up to <paramref name="width"/> characters, so
    /// columns of values line up on their right edge; a longer text is returned as it is.
    /// </summary>
    public static string PadLeftWords(string text, int width) => text.PadLeft(width);
}
