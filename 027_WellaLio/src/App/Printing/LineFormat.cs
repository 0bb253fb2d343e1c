/*
 * Holds a positive characters-per-line count on top of a FormatContext. Equality, hashing, copying
 * and text output each combine the base context's result with that count.
 */
#nullable enable
namespace App.Printing;

using System;
using System.Collections.Generic;
using System.Text;
using App.Serialization;

internal record LineFormat : FormatContext, IEquatable<LineFormat>
{
    private readonly int charactersPerLine;

    protected override Type EqualityContract
    {
        get
        {
            return typeof(LineFormat);
        }
    }

    public LineFormat(IFormatProvider formatProvider, int charactersPerLine)
      : base(formatProvider)
    {
        // Zero or negative counts throw here, so every instance built by this constructor holds at
        // least one character per line.
        CommunityToolkit.Diagnostics.Guard.IsGreaterThan<int>(charactersPerLine, 0, Messages.Strings.fT());
        this.charactersPerLine = charactersPerLine;
    }

    public int CharactersPerLine
    {
        get
        {
            return this.charactersPerLine;
        }
    }

    public override string ToString()
    {
        StringBuilder builder = new StringBuilder();
        builder.Append(Messages.Strings.Tk());
        builder.Append(Messages.Strings.R());
        // PrintMembers here always returns true, so a space always precedes the closing brace.
        if (this.PrintMembers(builder))
            builder.Append(' ');
        builder.Append('}');
        return builder.ToString();
    }

    protected override bool PrintMembers(StringBuilder builder)
    {
        // A separator goes in only when the base context printed members of its own.
        if (base.PrintMembers(builder))
            builder.Append(Messages.Strings.cf());
        builder.Append(Messages.Strings.TL());
        builder.Append(this.CharactersPerLine.ToString());
        return true;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode() * -1521134295 + EqualityComparer<int>.Default.GetHashCode(this.charactersPerLine);
    }

    public virtual bool Equals(LineFormat? other)
    {
        // Reference-equal instances match at once; otherwise the base context must match before
        // the counts are compared.
        return (object)this == (object?)other || base.Equals((FormatContext?)other) && EqualityComparer<int>.Default.Equals(this.charactersPerLine, other!.charactersPerLine);
    }

    /// <summary>
    /// A with-expression calls this copy constructor, which carries the count over unchanged.
    /// </summary>
    protected LineFormat(LineFormat original)
      : base((FormatContext)original)
    {
        this.charactersPerLine = original.charactersPerLine;
    }
}
