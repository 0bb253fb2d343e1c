/*
 * Keeps printing options as a private string-to-string dictionary copied from whatever the caller
 * supplies, so later changes to the source do not reach it. Public members only inspect the map or
 * copy it out. Subclasses read and write typed values through protected helpers. Those helpers
 * look the key up with TryGetValue and then convert the text with a supplied parse delegate. A
 * missing key, or one holding a null value, yields default or null rather than an exception.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WellaLio.Core.Extensions;

namespace WellaLio.Core.Printing
{
    /// <summary>
    /// Represents printing options.
    /// </summary>
    /// <seealso cref="PosPrintingOptions"/>
    /// <seealso cref="EmailPrintingOptions"/>
    public class PrintingOptions
    {
        /// <summary>
        /// Always a fresh Dictionary built in the IDictionary constructor; every other constructor
        /// funnels into that one.
        /// </summary>
        private readonly IDictionary<string, string> _options;

        /// <summary>
        /// The cast picks the IDictionary overload; Dictionary also implements IReadOnlyDictionary,
        /// so without it the call would be ambiguous inside the class.
        /// </summary>
        public PrintingOptions() : this((IDictionary<string, string>)new Dictionary<string, string>())
        {
        }

        /// <summary>
        /// Initialize a new instance of the <see cref="PrintingOptions"/>.
        /// </summary>
        public PrintingOptions(IDictionary<string, string> options)
        {
            // The copy constructor of Dictionary throws ArgumentNullException for null, so a null
            // argument to any constructor ends here with that exception.
            _options = new Dictionary<string, string>(options);
        }

        protected PrintingOptions(IReadOnlyDictionary<string, string> items)
            : this((IDictionary<string, string>)items?.ToDictionary<string, string>())
        {
        }

        /// <summary>
        /// Copies the other instance's entries, so the two option sets change independently
        /// afterwards.
        /// </summary>
        protected PrintingOptions(PrintingOptions options)
            : this(options?._options)
        {
        }

        public IEnumerable<string> GetKeys()
        {
            return _options.Keys;
        }

        public IEnumerable<string> GetValues()
        {
            return _options.Values;
        }

        public int GetCount()
        {
            return _options.Count;
        }

        public bool GetIsEmpty()
        {
            return _options.Count == 0;
        }

        public bool ContainsKey(string key)
        {
            return _options.ContainsKey(key);
        }

        /// <summary>
        /// Despite the name, the argument is a key: it returns true only when the key exists and
        /// its value is neither null nor empty, so a key mapped to "" gives false.
        /// </summary>
        public bool ContainsValue(string key)
        {
            return _options.TryGetValue(key, out var value) && !string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Gets the value associated with the specified key.
        /// </summary>
        /// <param name="key">A key that is used for searching of value.</param>
        /// <param name="value">A value associated with the specified key.</param>
        /// <returns>True if the value has been found, otherwise false.</returns>
        public bool TryGetValue(string key, out string value)
        {
            return _options.TryGetValue(key, out value);
        }

        /// <summary>
        /// Converts the current value into <see cref="Boolean"/> value.
        /// </summary>
        /// <returns>A value converted to <see cref="Boolean"/> value.</returns>
        /// <exception cref="System.ArgumentNullException"><paramref name="key"/> is <see langword="null"/>.</exception>
        [Obsolete("Use GetNullableBooleanValue<bool>(key, bool.TryParse) instead.")]
        protected bool? GetBooleanValue(string key)
        {
            return GetNullableValueOrDefault<bool>(key, bool.TryParse);
        }

        /// <summary>
        /// Goes through the ConvertValueDelegate overload with bool.Parse. A missing key or a null
        /// value returns null, but text such as "yes" throws FormatException instead of returning
        /// null.
        /// </summary>
        protected bool? GetNullableBooleanValue(string key)
        {
            return GetNullableValueOrDefault<bool>(key, bool.Parse);
        }

        protected bool TryGetBooleanValue(string key, out bool value)
        {
            return TryGetValueOrDefault(key, bool.TryParse, out value);
        }

        protected string GetValue(string key)
        {
            // Uses the indexer, so a missing key throws KeyNotFoundException; GetValueOrDefault
            // checks the key first to avoid that.
            return _options[key];
        }

        protected void SetValue<T>(string key, T value)
        {
            // Stores the value's ToString result; a null value is stored as a null string under
            // the key rather than removing it.
            SetValue(key, value?.ToString());
        }

        protected void SetValue(string key, string value)
        {
            _options[key] = value;
        }

        protected string GetValueOrDefault(string key)
        {
            if (!ContainsKey(key))
            {
                return null;
            }
            return GetValue(key);
        }

        /// <summary>
        /// The delegate is checked before the lookup, so a null delegate throws even when the key
        /// is absent. A stored null string is still passed to the delegate.
        /// </summary>
        private bool TryGetValueOrDefault<T>(string key, TryConvertValueDelegate<T> tryConvertValueDelegate, out T value)
        {
            if (tryConvertValueDelegate is null)
            {
                throw new ArgumentNullException(nameof(tryConvertValueDelegate));
            }

            if (TryGetValue(key, out var tempValue))
            {
                return tryConvertValueDelegate.Invoke(tempValue, out value);
            }

            value = default;
            return false;
        }

        /// <summary>
        /// Failure and a genuine default look the same to the caller: for int, a stored "abc" and a
        /// stored "0" both return 0.
        /// </summary>
        protected T GetValueOrDefault<T>(string key, TryConvertValueDelegate<T> tryConvertValueDelegate)
        {
            if (TryGetValueOrDefault(key, tryConvertValueDelegate, out var value))
            {
                return value;
            }

            return default;
        }

        protected T? GetNullableValueOrDefault<T>(string key, TryConvertValueDelegate<T> tryConvertValueDelegate)
            where T : struct
        {
            if (tryConvertValueDelegate is null)
            {
                throw new ArgumentNullException(nameof(tryConvertValueDelegate));
            }

            T? result = default;
            // The null check skips the delegate for keys that SetValue stored with a null value,
            // giving null rather than whatever the parser would do with null.
            if (TryGetValue(key, out var value) && value != null && tryConvertValueDelegate.Invoke(value, out T tempResult))
            {
                result = tempResult;
            }
            return result;
        }

        protected T? GetNullableValueOrDefault<T>(string key, ConvertValueDelegate<T> convertValueDelegate)
            where T : struct
        {
            if (convertValueDelegate is null)
            {
                throw new ArgumentNullException(nameof(convertValueDelegate));
            }

            if (TryGetValue(key, out var value) && value != null)
            {
                return convertValueDelegate.Invoke(value);
            }

            return default;
        }

        /// <summary>
        /// Returns a new copy, so edits by the caller do not change these options.
        /// </summary>
        public Dictionary<string, string> ToDictionary()
        {
            return new Dictionary<string, string>(_options);
        }
    }
}
