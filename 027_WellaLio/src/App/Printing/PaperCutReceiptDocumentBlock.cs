namespace App.Printing;

/// <summary>Feeds the paper and cuts it.</summary>
internal sealed class PaperCutReceiptDocumentBlock : IReceiptDocumentBlock
{
}
