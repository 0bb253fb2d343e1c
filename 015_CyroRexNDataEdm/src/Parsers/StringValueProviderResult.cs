/*
 * Carries a raw string together with the culture and converter needed to turn it into a typed
 * value. Conversion is delegated to the converter, using the stored culture unless another culture
 * is passed. The expression parser reads Value and hands Culture and Converter on to each argument
 * it creates.
 */
using System;
using System.Globalization;
using CyroRex.NData.Edm.Converters;
using CyroRex.NData.Edm.Parsers;

namespace CyroRex.NData.Edm.Parsers
{
    public sealed class StringValueProviderResult
    {
        public StringValueProviderResult(string value, CultureInfo cultureInfo, IConverter converter)
        {
            // Value may be null, but culture and converter are required.
            this.Value = value;
            this.Culture = cultureInfo ?? throw new ArgumentNullException(nameof(cultureInfo));
            this.Converter = converter ?? throw new ArgumentNullException(nameof(converter));
        }

        public string Value { get; }

        public CultureInfo Culture { get; }

        public IConverter Converter { get; }

        public object ConvertTo(Type type)
        {
            return ConvertTo(type, this.Culture);
        }

        public object ConvertTo(Type type, CultureInfo cultureInfo)
        {
            return this.Converter
                .Convert(this.Value, type, cultureInfo);
        }
    }
}
