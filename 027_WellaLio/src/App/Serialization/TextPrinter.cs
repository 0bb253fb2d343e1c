/*
 * Splits receipt text into plain runs and tokens and feeds them to a text builder in order. Each
 * token is enclosed by a pair of U+001A characters. Plain runs are added left-aligned without
 * formatting. Each token is parsed and, unless an option suppresses it, builds its own output into
 * the builder. Text after the last closed token, or from an unclosed delimiter onward, is added as
 * one final plain run.
 */
using WellaLio;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;
using WellaLio.Core.Printing.Models;
using PrintToken = WellaLio.Core.Printing.Models.Token;

namespace App.Serialization;

internal sealed class TextPrinter
{
    public static void WriteFormattedText<TBuilder>(
        TextBuilder<TBuilder> builder,
        ReceiptText source,
        PrintTextOptions options = PrintTextOptions.None)
        where TBuilder : TextBuilder<TBuilder>
    {
        // Split the receipt text into sequence of lines and tokens.
        if (string.IsNullOrEmpty((string)source))
        {
            throw new System.ArgumentNullException(nameof(source));
        }

        if (builder is null)
        {
            throw new System.ArgumentNullException(nameof(builder));
        }

        var sourceString = (string)source;
        // The source is known to be non-empty here, so lastOffset is at least 0.
        int lastOffset = sourceString.Length - 1;
        int offset = 0;
        while (offset <= lastOffset)
        {
            int start = sourceString.IndexOf('\u001A', offset);

            // No more tokens
            if (start is -1)
            {
                break;
            }

            // Non-token text before it
            if (offset != start)
            {
                string sourceSubstring = sourceString.Substring(offset, start - offset);
                builder.Add(sourceSubstring, TextFormats.None, TextAlignment.Left);
            }

            int nextOffset = sourceString.IndexOf('\u001A', start + 1);

            // Token is not closed
            if (nextOffset is -1)
            {
                // An unclosed token stops parsing; the text from the delimiter onward is then
                // added as plain text.
                offset = start;
                break;
            }

            // This is the token length including both delimiters: with delimiters at 5 and 9 it is
            // 5.
            int end = nextOffset - start + 1;

            // A delimited span that fails to parse is dropped silently, together with its
            // delimiters, because offset still advances past it.
            if (PrintToken.TryParse(sourceString.Substring(start, end), out PrintToken? token))
            {
                AddToken(token!, builder, options);
            }

            offset = nextOffset + 1;
        }

        // When the last token closed at the final character, offset equals Length and nothing
        // remains.
        if (offset > lastOffset)
        {
            return;
        }

        // An offset of 0 means nothing was consumed, for example when there is no delimiter at
        // all, so the whole string is added without slicing.
        builder.Add(offset is 0 ? sourceString : sourceString[offset..], TextFormats.None, TextAlignment.Left);
    }

    private static void AddToken<TBuilder>(
        PrintToken token,
        TextBuilder<TBuilder> builder,
        PrintTextOptions options)
        where TBuilder : TextBuilder<TBuilder>
    {
        if (token is null)
        {
            throw new System.ArgumentNullException(nameof(token));
        }

        if (builder is null)
        {
            throw new System.ArgumentNullException(nameof(builder));
        }

        // Page-break tokens are skipped under DisablePageBreakToken and QR code tokens under the
        // combined flag; every other token always builds.
        if (options.HasFlag(PrintTextOptions.DisablePageBreakToken) && token is PageBreakToken)
        {
            return;
        }

        if (options.HasFlag(PrintTextOptions.DisablePageBreakTokenOrQrCodeToken) && token is QrCodeToken)
        {
            return;
        }

        token.BuildFor(builder);
    }
}
