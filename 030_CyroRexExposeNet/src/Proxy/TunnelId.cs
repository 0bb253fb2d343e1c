using System.ComponentModel;
using System.Globalization;

namespace CyroRex.Expose.Net.Proxy;

/// <summary>
/// Identifier of one tunnel (one connected client) on the server.
/// </summary>
[TypeConverter(typeof(TunnelIdTypeConverter))]
public readonly record struct TunnelId(Guid Value)
{
    public static TunnelId New() => new(SequentialGuidGenerator.Next());

    /// <summary>
    /// Uses the default Guid format: 36 characters with hyphens. Parse accepts this and the other
    /// Guid formats, and throws FormatException otherwise.
    /// </summary>
    public override string ToString() => Value.ToString();

    public static TunnelId Parse(string value) => new(Guid.Parse(value));
}

/// <summary>
/// Linked by the TypeConverter attribute on TunnelId, so string binding produces a TunnelId.
/// Non-string input goes to the base class, which throws.
/// </summary>
public sealed class TunnelIdTypeConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType) => sourceType == typeof(string);

    public override bool CanConvertTo(ITypeDescriptorContext? context, Type? destinationType) => destinationType == typeof(string);

    public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object value) =>
        value is string s ? TunnelId.Parse(s) : base.ConvertFrom(context, culture, value);

    public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType) =>
        destinationType == typeof(string) && value is TunnelId id ? id.ToString() : base.ConvertTo(context, culture, value, destinationType);
}
