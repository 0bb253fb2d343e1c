/*
 * Lets strings become RetryPolicy values through a serializer held in a static property; the
 * TypeConverter attribute on RetryPolicy points here.
 */
using System.ComponentModel;
using System.Globalization;

namespace CyroRex.WebSockets;

public class RetryPolicyTypeConverter : TypeConverter
{
    /// <summary>
    /// Process-wide: replacing it changes parsing for every later conversion, and null is rejected.
    /// </summary>
    public static RetryPolicySerializer Serializer
    {
        get => _serializer;
        set => _serializer = value ?? throw new ArgumentNullException(nameof(value));
    }

    private static RetryPolicySerializer _serializer = RetryPolicySerializer.Default;

    public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType)
    {
        return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
    }

    public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object? value)
    {
        // A string that does not parse raises FormatException from Deserialize.
        return value switch
        {
            null => default,
            string text => Serializer.Deserialize(text),
            _ => base.ConvertFrom(context, culture, value),
        };
    }
}
