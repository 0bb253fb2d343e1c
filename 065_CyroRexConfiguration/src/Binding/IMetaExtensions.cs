/*
 * Reads and writes typed values on IMeta and Meta by string key. Getters look a key up through the
 * indexer, whose result is a nullable MetaValue, and then throw, fall back to a default, or wrap
 * the outcome in a Setting<T>. Setters build a MetaValue and pass it to Meta.SetValue. Lists are
 * stored as one string, joined on a separator with each item escaped, and are split back only on
 * separators that have no backslash before them. Many members take the key from
 * [CallerMemberName], so a property that calls them with no key uses its own name as the key.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Text.RegularExpressions;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using CyroRex.Configuration.Binding.Exceptions;
using KeyNotFoundException = CyroRex.Configuration.Binding.Exceptions.KeyNotFoundException;

namespace CyroRex.Configuration.Binding
{
    /// <summary>
    /// <see cref="IMeta"/> extension methods.
    /// </summary>
    public static class IMetaExtensions
    {
        /// <summary>
        /// Each item is escaped for the separator before joining, so a separator inside an item
        /// does not start a new item when Deserialize reads it back. An empty sequence joins to an
        /// empty string.
        /// </summary>
        [return: NotNullIfNotNull("items")]
        internal static string Serialize(IEnumerable<string> items, char separator)
            => string.Join(string.Format("{0}", separator), items.Select(i => i.Escape(separator)));

        /// <summary>
        /// Turns the lazy split into a list. An empty text gives a list holding one empty string,
        /// because Regex.Split returns the whole input as a single piece when no separator matches.
        /// </summary>
        [return: NotNullIfNotNull("text")]
        internal static List<string> Deserialize(string text, char separator)
            => Deserialize(text, separator, static x => x)?.ToList();

        /// <summary>
        /// Deserializes an enumerable.
        /// </summary>
        /// <typeparam name="T">The type of the projection.</typeparam>
        /// <param name="text">A value to deserialize.</param>
        /// <param name="separator">The serializer separator.</param>
        /// <param name="projection">An projection.</param>
        /// <returns>An enumerable of <typeparamref name="T"/>.</returns>
        [return: NotNullIfNotNull("text")]
        internal static IEnumerable<T> Deserialize<T>(string text, char separator, Func<string, T> projection)
        {
            if (projection == null)
            {
                throw new ArgumentNullException(nameof(projection));
            }

            // The lookbehind (?<!\\) splits only on a separator that has no backslash before it.
            // With ',' the text a\,b,c splits into a\,b and c, and each piece then goes through
            // Unescape. The split runs here, but Unescape and projection run lazily, and they run
            // again on every enumeration of the result.
            return Regex.Split(text, $@"(?<!\\){Regex.Escape(separator.ToString())}")
                        .Select(i => i.Unescape(separator))
                        .Select(projection);
        }

        /// <summary>
        /// Binds the specified meta data to the object instance.
        /// </summary>
        /// <typeparam name="T">The type of the object instance.</typeparam>
        /// <param name="meta">The meta to bind.</param>
        /// <param name="o">The instance to bind.</param>
        public static void BindTo<T>(this IMeta meta, T o)
            where T : IMetaBindable
            => o.Bind(meta);

        /// <summary>
        /// Gets an enumerable value for the specified key.
        /// </summary>
        /// <typeparam name="T">The type of the projection.</typeparam>
        /// <param name="meta">The meta.</param>
        /// <param name="key">The key.</param>
        /// <param name="projection">A projection.</param>
        /// <param name="separator">An enumerable separator.</param>
        /// <returns>An enumerable of values.</returns>
        /// <exception cref="KeyNotFoundException">If key does not exists.</exception>
        public static IEnumerable<T> GetRequiredEnumerable<T>(
            this IMeta meta,
            string key,
            Func<string, T> projection,
            char separator = ',')
        {
            // A missing key throws KeyNotFoundException, and a value whose invariant string is
            // null throws MetaBindingException. Both happen before any splitting.
            var rawValue = meta.GetNotNullString(key);
            return Deserialize(rawValue, separator, projection);
        }

        public static List<string> GetRequiredList(
            this IMeta meta,
            string key,
            char separator = ',')
        {
            var rawValue = meta.GetNotNullString(key);
            // Same lookup as GetRequiredEnumerable but with no projection, returned as a List so
            // the items are already split and unescaped when this returns.
            return Deserialize(rawValue, separator);
        }

        public static List<T> GetList<T>(this IMeta meta, Func<IMetaScope, T> itemProvider)
        {
            // Each child scope is passed to itemProvider in the order GetChildren yields them.
            // Every child gives exactly one entry, and null results are kept.
            var items = meta.GetChildren();
            var result = new List<T>();

            foreach (var item in items)
            {
                var representation = itemProvider.Invoke(item);
                result.Add(representation);
            }
            return result;
        }

        public static List<T> GetList<T>(this IMeta meta, string key, Func<IMetaScope, T> itemProvider)
        {
            // The key selects a nested scope, and that scope's children, not the key's own value,
            // become the list items.
            var scope = meta.GetScope(key);
            return GetList<T>(scope, itemProvider);
        }

        public static List<T> GetOptionalValueList<T>(
            this IMeta meta,
            string key,
            Func<MetaValue, T> itemProvider)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            var scope = meta.GetScope(key);
            // Children are read from the keyed scope, not from the key's own value.
            var values = scope.GetChildren();

            // A scope with no children gives null rather than an empty list, so callers can tell
            // "no list" from an empty one. Children that hold no value are skipped, so a scope
            // whose children are all empty gives an empty list.
            if (values.Any())
            {
                return values.Where(i => i.Value.HasValue)
                             .Select(i => itemProvider.Invoke(i.Value!.Value))
                             .ToList();
            }

            return null;
        }

        /// <summary>
        /// Gets a required meta value for the specified key.
        /// </summary>
        /// <param name="meta">The meta.</param>
        /// <param name="key">The key.</param>
        /// <returns>A meta value.</returns>
        /// <exception cref="KeyNotFoundException">If key does not exists.</exception>
        public static MetaValue GetRequired(this IMeta meta, string key)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            // The indexer returns a nullable MetaValue. No value means the key is absent, while a
            // present value may still be MetaValue.Null and is returned as it is.
            var value = meta[key];
            if (!value.HasValue)
            {
                // This is the Binding.Exceptions KeyNotFoundException chosen by the using alias,
                // and it carries the key.
                throw new KeyNotFoundException($"Value for key '{key}' was not found.", key);
            }

            return value.Value;
        }

        public static T GetRequired<T>(this IMeta meta, string key, Func<MetaValue, T> valueProvider)
        {
            // Presence is checked before valueProvider runs, so the provider never sees a missing
            // key, though it can still receive a null MetaValue.
            var value = meta.GetRequired(key);
            return valueProvider.Invoke(value);
        }

        /// <summary>
        /// A property Name that calls GetNotNullString() reads key "Name". Unlike GetString, a null
        /// string result throws MetaBindingException through GetRequiredNotNull.
        /// </summary>
        public static string GetNotNullString(this IMeta meta, [CallerMemberName] string? key = null)
            => meta.GetRequiredNotNull(key, static x => x.ToInvariantString());

        public static string GetString(this IMeta meta, [CallerMemberName] string? key = null)
            => meta.GetRequired(key ?? throw new ArgumentNullException(nameof(key)), static x => x.ToInvariantString());

        /// <summary>
        /// An absent key gives null, and a present key goes through ToInvariantString.
        /// </summary>
        public static string? GetOptionalString(this IMeta meta, [CallerMemberName] string? key = null)
            => meta.GetOptional(key ?? throw new ArgumentNullException(nameof(key)), static x => x.ToInvariantString());

        public static bool? GetOptionalBoolean(this IMeta meta, [CallerMemberName] string? key = null)
            => meta.GetOptional(key ?? throw new ArgumentNullException(nameof(key)), static v => (bool?)v.ToBoolean());

        /// <summary>
        /// The cast to a nullable type makes GetOptional's T nullable, so an absent key returns
        /// null instead of 0.
        /// </summary>
        public static uint? GetOptionalUInt32(this IMeta meta, [CallerMemberName] string? key = null)
            => meta.GetOptional(key ?? throw new ArgumentNullException(nameof(key)), static v => (uint?)v.ToUInt32());

        public static int? GetOptionalInt32(this IMeta meta, [CallerMemberName] string? key = null)
            => meta.GetOptional(key ?? throw new ArgumentNullException(nameof(key)), static v => (int?)v.ToInt32());

        public static byte? GetOptionalByte(this IMeta meta, [CallerMemberName] string? key = null)
            => meta.GetOptional(key ?? throw new ArgumentNullException(nameof(key)), static v => (byte?)v.ToInt16());

        /// <summary>
        /// Gets a setting value for the specified key.
        /// </summary>
        /// <typeparam name="T">The type of the setting.</typeparam>
        /// <param name="meta">The meta.</param>
        /// <param name="key">The key.</param>
        /// <param name="valueProvider">A setting provider</param>
        /// <returns>A setting value.</returns>
        /// <exception cref="KeyNotFoundException">If key does not exists.</exception>
        public static Setting<T> GetSetting<T>(this IMeta meta, string key, Func<MetaValue, T> valueProvider)
        {
            if (valueProvider == null)
            {
                throw new ArgumentNullException(nameof(valueProvider));
            }

            // An absent key gives an unset Setting holding default(T). A present key, even one
            // holding a null value, gives a set Setting with whatever valueProvider returns.
            var rawValue = meta[key];
            if (!rawValue.HasValue)
            {
                return new Setting<T>(false, default);
            }

            // valueProvider is reached only for a present key.
            var value = valueProvider.Invoke(rawValue.Value);
            return new Setting<T>(true, value);
        }

        public static Setting<T> GetSetting<T>(this IMeta meta, string key, Func<MetaValue, T> valueProvider, T defaultValue)
        {
            if (valueProvider == null)
            {
                throw new ArgumentNullException(nameof(valueProvider));
            }

            var rawValue = meta[key];
            // The provider runs only for a present key; an absent key takes defaultValue directly.
            var value = rawValue.HasValue
                      ? valueProvider.Invoke(rawValue.Value)
                      : defaultValue;

            // This overload always marks the Setting as set. An absent key and a provider that
            // returns null both give defaultValue: with defaultValue "x", a missing key and a key
            // whose provider yields null both produce a set Setting holding "x".
            return new Setting<T>(true, value ?? defaultValue);
        }

        public static Setting<T> GetSetting<T>(this IMeta meta, string key, Func<MetaValue, T?> valueProvider, T defaultValue)
            where T : struct
        {
            if (valueProvider == null)
            {
                throw new ArgumentNullException(nameof(valueProvider));
            }

            var rawValue = meta[key];
            // value is T? here, because defaultValue is lifted to match the provider's nullable
            // result.
            var value = rawValue.HasValue
                      ? valueProvider.Invoke(rawValue.Value)
                      : defaultValue;

            // The ?? unwraps back to T. A provider returning null for a present key falls back to
            // defaultValue: with defaultValue 10 and a provider yielding null, the result is a set
            // Setting of 10.
            return new Setting<T>(true, value ?? defaultValue);
        }

        /// <summary>
        /// Sets an enumerable value.
        /// </summary>
        /// <param name="meta">The meta data which will be modified.</param>
        /// <param name="key">The key to set.</param>
        /// <param name="values">An enumerable value to set.</param>
        public static void SetValue(
            this Meta meta,
            string key,
            IEnumerable<string> values,
            char separator = ',')
        {
            // The list is stored as one string value, escaped and joined. It is read back by
            // GetRequiredList and GetRequiredEnumerable when they use the same separator.
            var value = MetaValue.FromNullableString(Serialize(values, separator));
            meta.SetValue(key, value);
        }

        /// <summary>
        /// Sets a string value.
        /// </summary>
        /// <param name="meta">The meta data which will be modified.</param>
        /// <param name="value">A value to set.</param>
        /// <param name="key">The key to set.</param>
        public static void SetValue(this Meta meta, string? value, [CallerMemberName] string? key = null)
            => meta.SetValue(key ?? throw new ArgumentNullException(nameof(key)), value is null ? MetaValue.Null : new(value));

        /// <summary>
        /// A null value is written as MetaValue.Null through SetValue, not through UnsetValue. When
        /// called from a property setter with no key, the property's name becomes the key.
        /// </summary>
        public static void SetValue(this Meta meta, uint? value, [CallerMemberName] string? key = null)
            => meta.SetValue(key ?? throw new ArgumentNullException(nameof(key)), value is null ? MetaValue.Null : new(value.Value));

        public static void SetValue(this Meta meta, int? value, [CallerMemberName] string? key = null)
            => meta.SetValue(key ?? throw new ArgumentNullException(nameof(key)), value is null ? MetaValue.Null : new(value.Value));

        public static void SetValue(this Meta meta, byte? value, [CallerMemberName] string? key = null)
            => meta.SetValue(key ?? throw new ArgumentNullException(nameof(key)), value is null ? MetaValue.Null : new(value.Value));

        public static void SetValue(this Meta meta, bool? value, [CallerMemberName] string? key = null)
            => meta.SetValue(key ?? throw new ArgumentNullException(nameof(key)), value is null ? MetaValue.Null : new(value.Value));

        public static void SetMetaValue(this Meta self, MetaValue value, [CallerMemberName] string? key = null)
            => self.SetValue(key ?? throw new ArgumentNullException(nameof(key)), value);

        public static void SetValue<T>(this Meta self, T value, JsonSerializer serializer, [CallerMemberName] string? key = null)
            where T : class
        {
            // The value is converted with the given Newtonsoft serializer before the key is
            // checked, so a null key throws only after that conversion has run.
            var metaValue = MetaValue.Create(value, serializer);
            self.SetValue(key ?? throw new ArgumentNullException(nameof(key)), metaValue);
        }

        public static void SetSetting<T>(
            this Meta meta,
            string key,
            Setting<T> setting,
            Func<T, MetaValue> valueProvider)
        {
            if (valueProvider == null)
            {
                throw new ArgumentNullException(nameof(valueProvider));
            }

            // An unset Setting goes to UnsetValue instead of storing a value, so "not set" and
            // "set to null" lead to different Meta calls. A set Setting whose Value is null still
            // passes null to valueProvider.
            if (setting.IsSet)
            {
                var value = valueProvider.Invoke(setting.Value!);
                meta.SetValue(key, value);
            }
            else
            {
                meta.UnsetValue(key);
            }
        }

        [return: NotNull]
        public static T GetRequiredNotNull<T>(
            this IMeta meta,
            string key,
            Func<MetaValue, T> valueProvider)
            where T : class
        {
            // A missing key throws KeyNotFoundException from GetRequired. A present key whose
            // provider returns null throws MetaBindingException below instead, so the two failures
            // stay distinct.
            var value = meta.GetRequired(key, valueProvider);
            if (value == null)
            {
                throw new MetaBindingException($"Value for key '{key}' is null.", key);
            }

            return value;
        }

        /// <summary>
        /// A present key holding null gives null without calling valueProvider, so the provider
        /// only sees non-null values. An absent key also gives null, since default of T? is null
        /// here.
        /// </summary>
        public static T? GetNullableOptional<T>(
            this IMeta meta,
            string key,
            Func<MetaValue, T?> valueProvider)
            where T : struct
            => meta.GetOptional(key, x => x.IsNull ? (T?)null : valueProvider.Invoke(x));

        /// <summary>
        /// A missing key and a present null value both give defaultValue.
        /// </summary>
        public static T GetNullableOptional<T>(this IMeta meta, string key, Func<MetaValue, T> valueProvider, T defaultValue)
            where T : struct
            => meta.GetOptional(key, x => x.IsNull ? defaultValue : valueProvider.Invoke(x), defaultValue);

        /// <summary>
        /// An absent key and a present null both give defaultValue. Only a non-null value reaches
        /// valueProvider, and a null returned by the provider is passed through as it is.
        /// </summary>
        public static T? GetNullableOptional<T>(this IMeta meta, string key, Func<MetaValue, T?> valueProvider, T? defaultValue)
            where T : struct
            => meta.GetOptional(key, x => x.IsNull ? defaultValue : valueProvider.Invoke(x), defaultValue);

        /// <summary>
        /// Absence is turned into MetaValue.Null, so callers cannot tell a missing key from one
        /// holding null.
        /// </summary>
        public static MetaValue GetOptionalOrNull(this IMeta meta, string key)
            => meta.GetOptional(key ?? throw new ArgumentNullException(nameof(key))) ?? MetaValue.Null;

        public static MetaValue? GetOptional(this IMeta meta, string key)
            => meta[key ?? throw new ArgumentNullException(nameof(key))];

        /// <summary>
        /// For a value type T, T? here is T itself, so an absent key returns default(T), for
        /// example 0 for int, not null. This is why the typed getters cast to nullable types.
        /// </summary>
        public static T? GetOptional<T>(this IMeta meta, string key, Func<MetaValue, T?> valueProvider)
            => GetOptional(meta, key, valueProvider, default);

        public static T? GetOptional<T>(this IMeta meta, string key, Func<MetaValue, T?> valueProvider, T? defaultValue)
        {
            var rawValue = meta.GetOptional(key);
            // valueProvider runs only for a present key, and a present MetaValue.Null is still
            // passed to it.
            return !rawValue.HasValue ? defaultValue : valueProvider.Invoke(rawValue.Value);
        }

        public static MetaValue GetMemberValue(this Meta self, [CallerMemberName] string? key = null)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            var metaValue = self[key];
            // An absent key throws the aliased KeyNotFoundException, here with no message or key,
            // unlike GetRequired.
            return metaValue != null ? metaValue.Value! : throw new KeyNotFoundException();
        }

        public static MetaValue? GetMemberValueOrNull(this Meta self, [CallerMemberName] string? key = null)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            // Returns the indexer result unchanged, so null means the key is absent.
            return self[key];
        }

        public static MetaValue GetMemberValueOrDefault(this Meta self, [CallerMemberName] string? key = null)
        {
            if (key == null)
            {
                throw new ArgumentNullException(nameof(key));
            }

            var metaValue = self[key];
            // An absent key becomes MetaValue.Null, the same value the SetValue overloads write
            // for null, so the two cases look alike to the caller.
            return metaValue != null ? metaValue.Value! : MetaValue.Null;
        }
    }
}
