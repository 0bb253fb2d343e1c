/*
 * Wraps one already-split array item with the culture and converter of its parent argument, and
 * converts that item on demand.
 */
using System;
using System.Globalization;
using CyroRex.NData.Edm.Converters;

namespace CyroRex.NData.Edm
{
    internal class QueryModelFilterOperationArgumentValue : IValueProvider
    {
        /// <summary>
        /// Nothing is null-checked here; the value can be null when unescaping turned a "null" item
        /// into null.
        /// </summary>
        internal QueryModelFilterOperationArgumentValue(string value, CultureInfo culture, IConverter converter)
        {
            Value = value;
            Culture = culture;
            Converter = converter;
        }

        public string Value { get; }

        public CultureInfo Culture { get; }

        public IConverter Converter { get; }

        public object GetValue(Type type)
        {
            return Converter.Convert(Value, type, Culture);
        }
    }
}
