using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CyroRex.Collections.Extensions;
using CyroRex.NData.Edm.Converters;
using CyroRex.NData.Edm.Extensions;
using CyroRex.NData.Edm.Parsers;

namespace CyroRex.NData.Edm
{
    /// <summary>
    /// One argument of a parsed filter operation, kept as its raw request text and converted on
    /// demand with the stored culture and converter.
    /// </summary>
    public class QueryModelFilterOperationArgument : IQueryModelFilterOperationArgumentDescription, IValueProvider
    {
        public QueryModelFilterOperationArgument(string rawValue, CultureInfo culture, IConverter converter)
        {
            RawValue = rawValue;
            Culture = culture ?? throw new ArgumentNullException(nameof(culture));
            Converter = converter ?? throw new ArgumentNullException(nameof(converter));
        }

        /// <summary>
        /// The argument raw value as passed in the Http request.
        /// </summary>
        public string RawValue { get; }

        public CultureInfo Culture { get; }

        internal IConverter Converter { get; }

        /// <summary>
        /// Converts the raw value to an object instance of the specified type.
        /// </summary>
        /// <param name="type">The output type.</param>
        /// <returns>An instance of the <paramref name="type" />.</returns>
        public object ConvertTo(Type type)
        {
            return ConvertTo(type, Culture);
        }

        /// <summary>
        /// Converts the raw value to an object instance of the specified type.
        /// </summary>
        /// <param name="type">The output type.</param>
        /// <param name="cultureInfo">The culture to use in the conversion.</param>
        /// <returns>An instance of the <paramref name="type" />.</returns>
        public object ConvertTo(Type type, CultureInfo cultureInfo)
        {
            // The raw value is always split as a comma list first, so a single value becomes a
            // one-element array and quoting and escapes are already removed.
            var argsArray = QueryMemberFilterExpressionParser.ParseArrayArgument(RawValue).ToReadOnlyCollection();

            // if type is an array/collection convert to a list of string splitted by comma(,)
            // in order to make the Convert process only collection conversions.
            string convertValue = type != typeof(string) && type.IsArrayOrCollectionType()
                ? ArrayArgumentParser.Stringify(argsArray)
                : argsArray.First();

            return Converter.Convert(convertValue, type, cultureInfo);
        }

        /// <summary>
        /// Converts this argument to an array of arguments.
        /// </summary>
        /// <returns>This argument as an array of arguments</returns>
        public IEnumerable<IValueProvider> AsArray()
        {
            // Lazy: parsing runs on each enumeration, and a malformed raw value throws
            // FormatException only then.
            return
                QueryMemberFilterExpressionParser
                    .ParseArrayArgument(RawValue)
                    .Select(value => new QueryModelFilterOperationArgumentValue(value, Culture, Converter));
        }

        object IValueProvider.GetValue(Type type)
        {
            return ConvertTo(type);
        }
    }
}
