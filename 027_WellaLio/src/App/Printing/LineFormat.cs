#nullable enable
namespace App.Printing;

using System;
using System.Collections.Generic;
using System.Text;
using App.Serialization;

internal class LineFormat : FormatContext, IEquatable<LineFormat>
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
        // The width must be at least 1; zero or a negative value throws here, so every instance
        // holds a positive width.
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
        if (this.AppendFields(builder))
            builder.Append(' ');
        builder.Append('}');
        return builder.ToString();
    }

    protected override bool AppendFields(StringBuilder builder)
    {
        // The separator is written only if the base wrote fields, so the text never starts with
        // one.
        if (base.AppendFields(builder))
            builder.Append(Messages.Strings.cf());
        builder.Append(Messages.Strings.TL());
        builder.Append(this.CharactersPerLine.ToString());
        return true;
    }

    public static bool operator !=(LineFormat? left, LineFormat? right)
    {
        return !(left == right);
    }

    public static bool operator ==(LineFormat? left, LineFormat? right)
    {
        // The reference check first makes two nulls equal; Equals is only called on a non-null
        // left side.
        return (object?)left == (object?)right || (object?)left != null && left.Equals(right);
    }

    public override int GetHashCode()
    {
        return base.GetHashCode() * -1521134295 + EqualityComparer<int>.Default.GetHashCode(this.charactersPerLine);
    }

    public override bool Equals(object? obj)
    {
        return this.Equals(obj as LineFormat);
    }

    /// <summary>
    /// Sealed so that comparing through the base type still goes through the LineFormat check.
    /// </summary>
    public sealed override bool Equals(FormatContext? other)
    {
        return ((object)this).Equals((object?)other);
    }

    public virtual bool Equals(LineFormat? other)
    {
        // Equal only when both the inherited settings and the width match.
        return (object)this == (object?)other || base.Equals((FormatContext?)other) && EqualityComparer<int>.Default.Equals(this.charactersPerLine, other!.charactersPerLine);
    }

    public override LineFormat Clone()
    {
        return new LineFormat(this);
    }

    /// <summary>
    /// Used by Clone. It skips the guard because the width comes from an instance that already
    /// passed it.
    /// </summary>
    protected LineFormat(LineFormat original)
      : base((FormatContext)original)
    {
        this.charactersPerLine = original.charactersPerLine;
    }
}
