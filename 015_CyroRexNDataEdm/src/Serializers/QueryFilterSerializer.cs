using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.Linq;
using System.Reflection;
using CyroRex.Collections.Extensions;
using CyroRex.NData.Edm.Parsers;
using CyroRex.NData.Extensions;
using CyroRex.Reflection.Extensions;

namespace CyroRex.NData.Edm.Serializers
{
    /// <summary>
    /// Provides serialization of a <see cref="IQueryFilter"/> instances.
    /// </summary>
    public static class QueryFilterSerializer
    {
        /// <summary>
        /// Serialize the given query filter into a name value pair collection.
        /// </summary>
        /// <param name="filter">The filter object to serialize</param>
        /// <returns>A name value pair collection of query filters</returns>
        public static NameValueCollection Serialize(IQueryFilter filter)
        {
            return Serialize(filter, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Serialize the given query filter into a name value pair collection.
        /// </summary>
        /// <param name="filter">The filter object to serialize</param>
        /// <param name="culture">The culture info to apply in the serialization</param>
        /// <returns>A name value pair collection of query filters</returns>
        public static NameValueCollection Serialize(IQueryFilter filter, CultureInfo culture)
        {
            if (filter == null) { throw new ArgumentNullException(nameof(filter)); }

            var filterType = filter.GetType();
            BindingFlags bindingAttr = BindingFlags.Instance | BindingFlags.Public;
            // Only public instance properties whose value is an IQueryModelFilter become keys;
            // other properties are ignored.
            var properties = filterType.GetProperties(bindingAttr);

            NameValueCollection result = new NameValueCollection();

            foreach (var property in properties)
            {
                if (property.IsIndexerProperty())
                {
                    // skip indexer properties
                    continue;
                }

                string key = property.Name;
                IQueryModelFilter value = property.GetValue(filter) as IQueryModelFilter;

                // Empty filters are omitted, so an absent key and an empty filter serialize the
                // same way.
                if (value != null && value.Count() > 0)
                {
                    string[] operations =
                        value
                            .Select(op => Serialize(op, culture))
                            .ToArray();
                    // Operations are joined with ';', which the expression parser treats as the
                    // operation separator.
                    string serializedValue = string.Join(";", operations);

                    result.Add(key, serializedValue);
                }
            }

            return result;
        }

        private static string Serialize(IQueryModelFilterOperation operation, CultureInfo culture)
        {
            if (operation == null) { throw new ArgumentNullException(nameof(operation)); }

            string args = string.Empty;

            if (operation.Args.Count > 0)
            {
                string[] arrayArgs =
                    operation.Args
                        .Select(arg => SerializeArg(arg, culture))
                        .ToArray();

                // Arguments are joined with ':', the same character the parser uses between the
                // operation name and its arguments.
                args = string.Join(":", arrayArgs);
            }

            // if no parameters are needed no need to add the name of the operation
            if (!operation.OperationName.IsNullOrEmpty() || !args.IsNullOrEmpty())
            {
                return $"{operation.OperationName}:{args}";
            }

            return string.Empty;
        }

        private static string SerializeArg(object arg, CultureInfo culture)
        {
            // Strings are handled before the IEnumerable check, because a string is enumerable and
            // would otherwise be split into characters.
            if(arg == null || arg is string)
            {
                return Serialize(arg, culture);
            }

            IEnumerable enumerableArg = arg as IEnumerable;
            if(enumerableArg != null)
            {
                var result = new List<string>();

                foreach(object itemArg in enumerableArg)
                {
                    result.Add(Serialize(itemArg, culture));
                }

                // Items are escaped one by one before joining, so a comma inside an item is quoted
                // and does not split the list. For example {"a,b","c"} gives "\"a,b\",c".
                return string.Join(",", result.ToArray());
            }

            return Serialize(arg, culture);
        }

        private static string Serialize(object o, CultureInfo culture)
        {
            if (o == null)
            {
                return "null";
            }
            else if (o is DateTimeOffset)
            {
                // in the Http layer always use UTC
                DateTimeOffset dt = (DateTimeOffset)o;
                // The offset is dropped after conversion to UTC. For example 10:00+02:00 is
                // written as the 08:00 round-trip DateTime string.
                return Serialize(dt.ToUniversalTime().DateTime, culture);
            }

            string result;

            string s = o as string;
            if (s != null)
            {
                result = s;
            }
            else if (o is DateTime)
            {
                // Round-trip "o" format is culture-invariant in layout. It contains ':' and is
                // therefore quoted by Escape.
                result = ((DateTime)o).ToString("o", culture);
            }
            else
            {
                IConvertible convertible = o as IConvertible;
                if (convertible != null)
                {
                    result = convertible.ToString(culture);
                }
                else
                {
                    result = o.ToString();
                }
            }

            // escape before escaping string literals
            result = QueryMemberFilterExpressionParser.Escape(result);

            return result;
        }
    }
}
