/*
 * Lets System.ComponentModel type conversion turn strings into SubdomainName values and back.
 */
using System.ComponentModel;
using System.Globalization;

namespace CyroRex.Expose.Net.Subdomains;

public sealed class SubdomainNameTypeConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType)
    {
        return sourceType == typeof(string);
    }

    public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object? value)
    {
        // Strings go through FromString, so "" becomes Empty and an invalid non-empty string
        // throws FormatException. Other source types fall through to the base converter, which
        // rejects them.
        return value switch
        {
            string stringValue => SubdomainName.FromString(stringValue),
            null => default(SubdomainName),
            _ => base.ConvertFrom(context, culture, value)
        };
    }

    public override bool CanConvertTo(ITypeDescriptorContext? context, Type? destinationType)
    {
        return destinationType == typeof(string);
    }

    public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type? destinationType)
    {
        if (destinationType == typeof(string))
        {
            if (value is null)
            {
                return null;
            }

            // The cast expects a boxed SubdomainName. An empty name converts to null rather than
            // "", mirroring how null converts from.
            var subdomainName = (SubdomainName)value;
            return subdomainName.IsEmpty ? null : subdomainName.Value;
        }

        return base.ConvertTo(context, culture, value, destinationType);
    }
}
