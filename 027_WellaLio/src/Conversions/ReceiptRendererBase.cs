/*
 * Root of the receipt renderers. It keeps the constructor's format in Options for subclasses and
 * requires each subclass to turn a receipt into PrintingOutput through Render.
 */
#nullable enable
using App.Printing;
using App.Serialization;

namespace Conversions;

internal abstract class ReceiptRendererBase<TOptions, TReceipt> : IDocumentWriterFactory<TReceipt> where TOptions : LineFormat
{
    protected readonly TOptions Options;

    public abstract PrintingOutput Render(TReceipt receipt);

    public ReceiptRendererBase(TOptions formattingParameters)
    {
        Options = formattingParameters;
    }
}
