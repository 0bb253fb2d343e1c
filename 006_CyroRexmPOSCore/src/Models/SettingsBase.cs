/*
 * String-keyed dictionary of settings whose values are stored as strings and converted on read.
 * Writes through Set, the indexer, dictionary Add and the dictionary constructor all pass through
 * Insert. Insert first calls OnSettingChanging, then the SettingChanging handlers, and skips the
 * write if either set Cancel. Removal, Clear and the read members go straight to Items without
 * raising the event. Set serializes with Convert.ToString and typed reads parse back with
 * Deserialize, so only the listed primitive types round-trip.
 */
namespace CyroRex.mPOS.Core.Models
{
    using Common.Extensions;
    using Interfaces;
    using Reflection.Extensions;
    using Resources;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    public abstract class SettingsBase : IDictionary<string, string>
    {
        public event EventHandler<SettingChangingEventArgs> SettingChanging;

        /// <summary>
        /// Holds the serialized values. Derived classes may write to it directly, which skips
        /// Insert and therefore the SettingChanging event.
        /// </summary>
        protected IDictionary<string, string> Items { get; } = new Dictionary<string, string>();

        public SettingsBase()
        {
        }

        public SettingsBase(IDictionary<string, string> dict)
        {
            if (dict == null)
                throw new ArgumentNullException(nameof(dict));

            foreach (var pair in dict)
            {
                // Insert calls the virtual OnSettingChanging, so an override runs here before the
                // derived constructor's body has run.
                Insert(pair.Key, pair.Value);
            }
        }

        public SettingsBase(SettingsBase settings)
            : this(settings.Items)
        {
        }

        public object GetAs(string key, Type type)
        {
            if (key.IsNullOrEmpty())
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(key));

            // A missing key throws rather than returning a default; TryGetAs is the non-throwing
            // path.
            if (!Items.TryGetValue(key, out var value))
                throw new ArgumentException(("Setting key '{0}' was not found.".FormatWith(key)));

            return Deserialize(value, type);
        }

        public bool TryGetAs(string key, Type type, out object value)
        {
            if (key.IsNullOrEmpty())
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(key));

            var result = Items.TryGetValue(key, out var o);

            if (result)
            {
                value = Deserialize(o, type);
                return result;
            }

            value = type.GetDefaultValue();
            return result;
        }

        public void Set(string key, object value)
        {
            if (key.IsNullOrEmpty())
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(key));

            // Example: Set("Port", 8080) stores "8080" and Set("On", true) stores "True"; both
            // read back through Deserialize with int and bool.
            var str = SerializeInternal(value);

            Insert(key, str);
        }

        /// <summary>
        /// Unlike the getters, this has no empty-key check; a null key makes the dictionary throw
        /// ArgumentNullException.
        /// </summary>
        public bool IsSet(string key)
        {
            return Items.ContainsKey(key);
        }

        public void UnSet(string key)
        {
            // Removes directly from Items, so cancelling handlers are not consulted.
            Items.Remove(key);
        }

        private string SerializeInternal(object value)
        {
            try
            {
                return Serialize(value);
            }
            catch (Exception innerException)
            {
                throw new SerializationException("Unable to serialize '{0}'.".FormatWith(value.GetType()), innerException);
            }
        }

        /// <summary>
        /// Convert.ToString formats with the current culture, and the Convert calls in Deserialize
        /// parse with it too. Reading back therefore relies on the same culture as writing: 1.5
        /// written under a culture with a comma separator is stored as "1,5".
        /// </summary>
        protected virtual string Serialize(object value) => Convert.ToString(value);

        protected virtual object Deserialize(string value, Type type)
        {
            // A null stored string comes back as null whatever the requested type.
            if (value == null)
                return null;

            if (type == null)
                throw new ArgumentNullException(nameof(type));

            // Only exact type matches count: enums, nullable types such as int?, and any other
            // type reach the NotSupportedException below.
            if (type == typeof(string))
                return Convert.ToString(value);
            if (type == typeof(bool))
                return Convert.ToBoolean(value);
            if (type == typeof(byte))
                return Convert.ToByte(value);
            if (type == typeof(sbyte))
                return Convert.ToSByte(value);
            if (type == typeof(DateTime))
                return Convert.ToDateTime(value);
            if (type == typeof(decimal))
                return Convert.ToDecimal(value);
            if (type == typeof(double))
                return Convert.ToDouble(value);
            if (type == typeof(float))
                return Convert.ToSingle(value);
            if (type == typeof(char))
                return Convert.ToChar(value);
            if (type == typeof(int))
                return Convert.ToInt32(value);
            if (type == typeof(long))
                return Convert.ToInt64(value);
            if (type == typeof(short))
                return Convert.ToInt16(value);
            if (type == typeof(uint))
                return Convert.ToUInt32(value);
            if (type == typeof(ulong))
                return Convert.ToUInt64(value);
            if (type == typeof(ushort))
                return Convert.ToUInt16(value);

            throw new NotSupportedException($"Type '{type}' is not supported as configuration value.");
        }

        void RaiseSettingChanging(SettingChangingEventArgs args)
        {
            if (args == null)
                throw new ArgumentNullException(nameof(args));

            // The override runs before the external handlers and both see the same args, so
            // handlers can also observe or reset a Cancel set by the override.
            OnSettingChanging(args);
            SettingChanging?.Invoke(this, args);
        }

        /// <summary>
        /// Called before the SettingChanging handlers; an override may set Cancel.
        /// </summary>
        protected virtual void OnSettingChanging(SettingChangingEventArgs args)
        {
        }

        void Insert(string key, string value, bool add = false)
        {
            // The proposed value in the args is the already serialized string.
            var args = new SettingChangingEventArgs(key, value);
            RaiseSettingChanging(args);

            if (args.Cancel)
                return;

            // Add throws ArgumentException for an existing key, while the indexer overwrites. The
            // event is raised before either, so it fires even when Add then throws.
            if (add)
                Items.Add(key, value);
            else
                Items[key] = value;
        }

        void IDictionary<string, string>.Add(string key, string value) => Insert(key, value, true);
        bool IDictionary<string, string>.ContainsKey(string key) => Items.ContainsKey(key);
        ICollection<string> IDictionary<string, string>.Keys => Items.Keys;
        bool IDictionary<string, string>.Remove(string key) => Items.Remove(key);
        bool IDictionary<string, string>.TryGetValue(string key, out string value) => Items.TryGetValue(key, out value);
        ICollection<string> IDictionary<string, string>.Values => Items.Values;

        /// <summary>
        /// Reads throw KeyNotFoundException for a missing key; writes go through Insert and may be
        /// cancelled.
        /// </summary>
        string IDictionary<string, string>.this[string key]
        {
            get { return Items[key]; }
            set { Insert(key, value); }
        }

        void ICollection<KeyValuePair<string, string>>.Add(KeyValuePair<string, string> item) => Insert(item.Key, item.Value, true);
        void ICollection<KeyValuePair<string, string>>.Clear() => Items.Clear();
        bool ICollection<KeyValuePair<string, string>>.Contains(KeyValuePair<string, string> item) => Items.Contains(item);
        void ICollection<KeyValuePair<string, string>>.CopyTo(KeyValuePair<string, string>[] array, int arrayIndex) => Items.CopyTo(array, arrayIndex);
        int ICollection<KeyValuePair<string, string>>.Count => Items.Count;
        bool ICollection<KeyValuePair<string, string>>.IsReadOnly => Items.IsReadOnly;
        bool ICollection<KeyValuePair<string, string>>.Remove(KeyValuePair<string, string> item) => Items.Remove(item);
        IEnumerator<KeyValuePair<string, string>> IEnumerable<KeyValuePair<string, string>>.GetEnumerator() => Items.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => Items.GetEnumerator();
    }
}
