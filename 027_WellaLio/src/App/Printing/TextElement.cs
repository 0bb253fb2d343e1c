using WellaLio.Core.Printing;

namespace App.Printing;

/// <summary>A line of text with its format and alignment.</summary>
internal sealed record TextElement(string Text, TextFormats Format, TextAlignment Alignment) : IReceiptDocumentBlock;
