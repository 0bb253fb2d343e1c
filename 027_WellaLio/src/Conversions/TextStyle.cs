using App.Serialization;

namespace Conversions;

/// <summary>
/// The token rules of the texts a fiscal receipt prints: its header text and item descriptions
/// take no page break and no QR code token; its footer takes every token.
/// </summary>
internal static class TextStyle
{
    public const PrintTextOptions Default = PrintTextOptions.DisablePageBreakToken | PrintTextOptions.DisablePageBreakTokenOrQrCodeToken;

    public const PrintTextOptions Footer = PrintTextOptions.None;
}
