using System.ComponentModel;
using System.Globalization;

namespace CyroRex.Expose.Net.Proxy;

/// <summary>
/// Converts ProxyRequestId to and from its "00042-guid" text.
/// </summary>
public sealed class ProxyRequestIdTypeConverter : TypeConverter
{
    public override bool CanConvertFrom( ITypeDescriptorContext? context, Type sourceType ) => sourceType == typeof( string );

    public override bool CanConvertTo( ITypeDescriptorContext? context, Type? destinationType ) => destinationType == typeof( string );

    /// <summary>
    /// Only strings are accepted. Other inputs go to the base class, which throws
    /// NotSupportedException. The culture is ignored.
    /// </summary>
    public override object? ConvertFrom( ITypeDescriptorContext? context, CultureInfo? culture, object value ) =>
        value is string s ? ProxyRequestId.Parse( s ) : base.ConvertFrom( context, culture, value );

    /// <summary>
    /// Writes ProxyRequestId.ToString, which ProxyRequestId.Parse must be able to read back.
    /// </summary>
    public override object? ConvertTo( ITypeDescriptorContext? context, CultureInfo? culture, object? value, Type destinationType ) =>
        destinationType == typeof( string ) && value is ProxyRequestId id ? id.ToString() : base.ConvertTo( context, culture, value, destinationType );
}
