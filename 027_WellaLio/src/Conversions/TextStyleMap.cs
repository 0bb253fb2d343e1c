using App.Serialization;

namespace Conversions;

/// <summary>
/// The token rules of the text of a non-fiscal slip: every token is printed.
/// </summary>
internal static class TextStyleMap
{
    public const PrintTextOptions ReceiptText = PrintTextOptions.None;
}
