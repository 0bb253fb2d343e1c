using App.Printing;
using WellaLio.Core.Printing;

namespace App.Serialization;

/// <summary>
/// Collects the blocks of a receipt document in order. Every adding method returns the builder itself (the derived
/// type), so calls can be chained.
/// </summary>
/// <typeparam name="T">The derived builder type.</typeparam>
internal abstract class TextBuilder<T> where T : TextBuilder<T>
{
    private readonly List<IReceiptDocumentBlock> blocks = new();

    /// <summary>The blocks added so far, in order.</summary>
    public IReadOnlyList<IReceiptDocumentBlock> Blocks => blocks;

    public virtual T Add(IReceiptDocumentBlock block)
    {
        blocks.Add(block ?? throw new ArgumentNullException(nameof(block)));
        return (T)this;
    }

    /// <summary>Adds a line of text with the given format and alignment.</summary>
    public T Add(string text, TextFormats format, TextAlignment alignment)
    {
        return Add(new TextElement(text ?? throw new ArgumentNullException(nameof(text)), format, alignment));
    }
}
