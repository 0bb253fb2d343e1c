/*
 * Lets TypeDescriptor-based callers convert strings and Uri values into ExposeServer; the struct's
 * TypeConverter attribute links the two types.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace CyroRex.Expose.Net;

public sealed class ExposeServerTypeConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType)
    {
        return sourceType == typeof(string) || sourceType == typeof(Uri);
    }

    public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value)
    {
        if (value is string s)
        {
            // The aliases "production", "default" and "legacy", plus V1's name, map to V1
            // case-insensitively. Any other string goes through Parse, which throws
            // FormatException when it finds no match.
            return ExposeServer.KeyComparer.Equals("production", s)
                || ExposeServer.KeyComparer.Equals("default", s)
                || ExposeServer.KeyComparer.Equals("legacy", s)
                || ExposeServer.KeyComparer.Equals(ExposeServer.V1.Name, s)
                ? ExposeServer.V1
                : ExposeServer.Parse(s);
        }

        if (value is Uri u)
        {
            return ExposeServer.FromUri(u);
        }

        // Null converts to null. Any other source type is passed to the base TypeConverter, which
        // throws NotSupportedException.
        return value is null
            ? null
            : base.ConvertFrom(context, culture, value);
    }
}
