namespace App.Printing;

/// <summary>An empty line.</summary>
internal sealed class MarginReceiptDocumentBlock : IReceiptDocumentBlock
{
}
