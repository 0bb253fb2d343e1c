/*
 * Lets component-model consumers turn a string into a VatRateCategory through
 * VatRateCategory.Parse, and turn a category back into its Name. Any other source or target type
 * falls through to the base TypeConverter behaviour.
 */
using System.ComponentModel;
using System.Globalization;
using VatRates;

namespace WellaLio;

public sealed class VatRateCategoryTypeConverter : TypeConverter
{
    public override bool CanConvertFrom(ITypeDescriptorContext? context, Type sourceType) =>
        sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);

    public override object? ConvertFrom(ITypeDescriptorContext? context, CultureInfo? culture, object? value) =>
        value is string v ? VatRateCategory.Parse(v) : base.ConvertFrom(context, culture, value);

    public override bool CanConvertTo(ITypeDescriptorContext? context, Type? destinationType) =>
        destinationType == typeof(string) || base.CanConvertTo(context, destinationType);

    public override object? ConvertTo(ITypeDescriptorContext? context, CultureInfo? culture, object? value,
        Type? destinationType) =>
        destinationType == typeof(string) && value is VatRateCategory vrc
            ? vrc.Name
            : base.ConvertTo(context, culture, value, destinationType);
}
