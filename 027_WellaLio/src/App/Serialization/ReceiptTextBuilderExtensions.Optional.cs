/*
 * Exposes the text printer as a fluent extension: it writes the parsed receipt text into the
 * builder and returns that same builder for chaining.
 */
using WellaLio;
using WellaLio.Core.Data;

namespace App.Serialization;

internal static class PrintTextExtensions
{
    public static TextBuilder<TBuilder> PrintText<TBuilder>(
        this TextBuilder<TBuilder> builder,
        ReceiptText source,
        PrintTextOptions options = PrintTextOptions.None)
        where TBuilder : TextBuilder<TBuilder>
    {
        TextPrinter.WriteFormattedText(builder, source, options);
        return builder;
    }
}
