/*
 * Stores a text layout and an optional line width, and the constructor requires the width to be
 * given exactly when the layout is Undefined.
 */
using System;

namespace WellaLio;
#nullable enable

public sealed record PrinterTextInfo
{
    public PrinterTextInfo(PrinterTextLayout layout, uint? charactersPerLine)
    {
        // With no defined layout there is no width to fall back on, so (Undefined, null) throws.
        if (layout is PrinterTextLayout.Undefined && !charactersPerLine.HasValue)
            throw new ArgumentException("Для неопределённой структуры не задано свойство CharactersPerLine.", nameof(charactersPerLine));

        // A defined layout must not be overridden by a configured width, so any non-Undefined
        // layout with a value throws.
        if (layout is not PrinterTextLayout.Undefined && charactersPerLine.HasValue)
            throw new ArgumentException($"Структура печатаемого текста '{layout}' не позволяет задавать количество символов на строке из настроек.", nameof(charactersPerLine));

        this.Layout = layout;
        this.CharactersPerLine = charactersPerLine;
    }

    public PrinterTextLayout Layout { get; }

    public uint? CharactersPerLine { get; }
}
