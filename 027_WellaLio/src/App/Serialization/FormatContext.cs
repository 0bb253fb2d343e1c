/*
 * Wraps a non-null format provider in an immutable record so formatting code can pass it along as
 * context.
 */
using CommunityToolkit.Diagnostics;

namespace App.Serialization;

internal record FormatContext
{
    public FormatContext(System.IFormatProvider formatProvider)
    {
        Guard.IsNotNull(formatProvider, nameof(formatProvider));
        this.FormatProvider = formatProvider;
    }

    public System.IFormatProvider FormatProvider { get; }
}
