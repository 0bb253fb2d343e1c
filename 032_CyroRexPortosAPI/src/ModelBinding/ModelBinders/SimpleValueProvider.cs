/*
 * Implements a value provider over a dictionary with case-insensitive keys, turning each stored
 * object into string values in a fixed culture, which defaults to invariant. ArrayModelBinder
 * fills one entry per array element and reads it back through MVC's binders. GetValue returns None
 * for a missing key, a multi-valued result for an array, and a single value otherwise.
 */
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.Extensions.Primitives;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace CyroRex.Portos.API.ModelBinding.ModelBinders
{
    internal sealed class SimpleValueProvider : Dictionary<string, object>, IValueProvider
    {
        private readonly CultureInfo _culture;

        public SimpleValueProvider() : this(null)
        {
        }

        /// <summary>
        /// Keys match case-insensitively, so "Id" and "id" are the same entry.
        /// </summary>
        public SimpleValueProvider(CultureInfo culture) : base(StringComparer.OrdinalIgnoreCase)
        {
            _culture = culture ?? CultureInfo.InvariantCulture;
        }

        public bool ContainsPrefix(string prefix)
        {
            foreach (var key in Keys)
            {
                // An empty prefix matches every key. A non-empty one matches a key equal to it or
                // followed by "." or "[", so "a" matches "a.b" and "a[0]" but not "ab".
                if (ModelStateDictionary.StartsWithPrefix(prefix, key))
                {
                    return true;
                }
            }

            return false;
        }

        public ValueProviderResult GetValue(string key)
        {
            if (TryGetValue(key, out var rawValue))
            {
                if (rawValue != null && rawValue.GetType().IsArray)
                {
                    var arrayValue = (Array)rawValue;
                    var stringArray = new string[arrayValue.Length];
                    for (int i = 0; i < arrayValue.Length; i++)
                    {
                        // Non-string elements are formatted with the provider's culture, so 1.5
                        // under InvariantCulture becomes "1.5".
                        stringArray[i] = arrayValue.GetValue(i) as string ?? Convert.ToString(arrayValue.GetValue(i), _culture);
                    }

                    return new ValueProviderResult(new StringValues(stringArray), _culture);
                }
                else
                {
                    // A null stored value becomes an empty string, not None, so the key still
                    // counts as present.
                    var stringValue = rawValue as string ?? Convert.ToString(rawValue, _culture) ?? string.Empty;
                    return new ValueProviderResult(new StringValues(stringValue), _culture);
                }
            }
            else
                return ValueProviderResult.None;
        }
    }
}
