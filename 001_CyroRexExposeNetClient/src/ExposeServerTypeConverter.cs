/*
 * Converts strings and Uris to ExposeServer, for conversions routed here by the struct's
 * TypeConverter attribute.
 */
using System;
using System.ComponentModel;
using System.Globalization;

namespace CyroRex.Expose.Net.Client;

public sealed class ExposeServerTypeConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType)
    {
        return sourceType == typeof(string) || sourceType == typeof(Uri);
    }

    public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object? value)
    {
        if (value is string text)
        {
            // "production" in any case maps to Default; other text follows Parse's key-then-URL
            // rule and throws FormatException when neither matches.
            return StringComparer.OrdinalIgnoreCase.Equals("production", text)
                ? ExposeServer.Default
                : ExposeServer.Parse(text);
        }

        if (value is Uri uri)
        {
            return ExposeServer.FromUri(uri);
        }

        if (value == null)
        {
            return null;
        }

        // Any other type goes to the base converter, which throws NotSupportedException.
        return base.ConvertFrom(context, culture, value);
    }
}
