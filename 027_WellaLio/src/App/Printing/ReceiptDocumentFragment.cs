namespace App.Printing;

/// <summary>The blocks of a receipt document, in print order.</summary>
internal sealed class ReceiptDocumentFragment
{
	public ReceiptDocumentFragment(IEnumerable<IReceiptDocumentBlock> blocks)
	{
		Blocks = (blocks ?? throw new ArgumentNullException(nameof(blocks))).ToList();
	}

	public IReadOnlyList<IReceiptDocumentBlock> Blocks { get; }
}
