/*
 * Pins the renderer options to plain LineFormat, leaving the receipt type open and Render
 * abstract.
 */
#nullable enable
using App.Printing;

namespace Conversions;

internal abstract class GenericReceiptRenderer<TReceipt> : ReceiptRendererBase<LineFormat, TReceipt>
{
    public GenericReceiptRenderer(LineFormat formattingParameters) : base(formattingParameters)
    {
    }
}
