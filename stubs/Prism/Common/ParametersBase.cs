// Stand-in for the unserved package Prism (Prism.Core): only the members this project calls.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Prism.Common
{
    /// <summary>Named values handed to a navigation target or a dialog; a query string ("?a=1&amp;b=2") can seed them.</summary>
    public abstract class ParametersBase : IEnumerable<KeyValuePair<string, object>>
    {
        private readonly List<KeyValuePair<string, object>> entries = new List<KeyValuePair<string, object>>();

        protected ParametersBase()
        {
        }

        protected ParametersBase(string query)
        {
            if (string.IsNullOrWhiteSpace(query))
                return;
            foreach (var pair in query.TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                var separator = pair.IndexOf('=');
                if (separator < 0)
                    Add(Uri.UnescapeDataString(pair), string.Empty);
                else
                    Add(Uri.UnescapeDataString(pair.Substring(0, separator)), Uri.UnescapeDataString(pair.Substring(separator + 1)));
            }
        }

        public object this[string key]
        {
            get
            {
                foreach (var entry in entries)
                    if (string.Equals(entry.Key, key, StringComparison.Ordinal))
                        return entry.Value;
                return null;
            }
        }

        public int Count => entries.Count;

        public IEnumerable<string> Keys => entries.Select(e => e.Key);

        public void Add(string key, object value) => entries.Add(new KeyValuePair<string, object>(key, value));

        public bool ContainsKey(string key) => entries.Any(e => string.Equals(e.Key, key, StringComparison.Ordinal));

        public T GetValue<T>(string key)
        {
            foreach (var entry in entries)
                if (string.Equals(entry.Key, key, StringComparison.Ordinal))
                    return (T)Convert(entry.Value, typeof(T));
            return default;
        }

        public IEnumerable<T> GetValues<T>(string key)
        {
            return entries.Where(e => string.Equals(e.Key, key, StringComparison.Ordinal)).Select(e => (T)Convert(e.Value, typeof(T))).ToList();
        }

        public bool TryGetValue<T>(string key, out T value)
        {
            foreach (var entry in entries)
            {
                if (string.Equals(entry.Key, key, StringComparison.Ordinal) && (entry.Value is T || entry.Value is null || entry.Value is string || entry.Value is IConvertible))
                {
                    try
                    {
                        value = (T)Convert(entry.Value, typeof(T));
                        return true;
                    }
                    catch (Exception e) when (e is InvalidCastException || e is FormatException)
                    {
                        break;
                    }
                }
            }
            value = default;
            return false;
        }

        public IEnumerator<KeyValuePair<string, object>> GetEnumerator() => entries.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        public override string ToString()
        {
            if (entries.Count == 0)
                return string.Empty;
            return "?" + string.Join("&", entries.Select(e => Uri.EscapeDataString(e.Key) + "=" + Uri.EscapeDataString(e.Value?.ToString() ?? string.Empty)));
        }

        private static object Convert(object value, Type type)
        {
            if (value == null || type.IsInstanceOfType(value))
                return value;
            var target = Nullable.GetUnderlyingType(type) ?? type;
            if (value is string text)
            {
                if (target.IsEnum)
                    return Enum.Parse(target, text);
                var converter = TypeDescriptor.GetConverter(target);
                if (converter.CanConvertFrom(typeof(string)))
                    return converter.ConvertFromInvariantString(text);
            }
            return System.Convert.ChangeType(value, target, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}
