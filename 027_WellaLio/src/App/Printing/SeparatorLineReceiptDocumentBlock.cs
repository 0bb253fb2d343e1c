namespace App.Printing;

/// <summary>A line of dashes across the whole line width.</summary>
internal sealed class SeparatorLineReceiptDocumentBlock : IReceiptDocumentBlock
{
}
