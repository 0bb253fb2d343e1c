using CyroRex.Common.Extensions;
using CyroRex.Portos.Core.Interfaces;
using CyroRex.Portos.Core.Resources;
using CyroRex.Reflection.Extensions;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Provides settings values as <see cref="Dictionary{TKey, TValue}"/>.
    /// </summary>
    public abstract class SettingsBase : Dictionary<string, string>
    {
        /// <summary>
        /// Raised before every insert or overwrite, including those done by the dictionary
        /// constructor; setting Cancel skips that entry. Remove and UnSet never raise it.
        /// </summary>
        public event EventHandler<SettingChangingEventArgs> SettingChanging;


        /// <summary>
        /// Initializes empty instance of <see cref="SettingsBase"/>.
        /// </summary>
        public SettingsBase()
        { }

        /// <summary>
        /// Initializes new instance of <see cref="SettingsBase"/> with <paramref name="dict"/>.
        /// </summary>
        /// <param name="dict">The <see cref="IDictionary{TKey, TValue}"/> to be used as collection.</param>
        /// <exception cref="ArgumentNullException"><paramref name="dict"/> is null.</exception>
        public SettingsBase(IDictionary<string, string> dict)
        {
            if (dict is null)
            {
                throw new ArgumentNullException(nameof(dict));
            }

            foreach (var item in dict)
            {
                // Goes through Insert so SettingChanging fires for each entry, though no handler
                // can be attached yet during construction.
                Insert(item.Key, item.Value);
            }
        }

        /// <summary>
        /// Initializes new instance of <see cref="SettingsBase"/> with <paramref name="settings"/>.
        /// </summary>
        /// <param name="settings">The <see cref="SettingsBase"/> to be used as collection.</param>
        /// <exception cref="ArgumentNullException"><paramref name="settings"/> is null.</exception>
        public SettingsBase(SettingsBase settings) : base(settings) { }


        /// <summary>
        /// Gets the value asociated with the specified <paramref name="key"/> with cast conversion of type <paramref name="type"/>.
        /// </summary>
        /// <param name="key">The key of the value to get.</param>
        /// <param name="type"><see cref="Type"/> of value.</param>
        /// <returns>The value with cast conversion of type <paramref name="type"/>.</returns>
        /// <exception cref="ArgumentException"><paramref name="key"/> is null or empty string.</exception>
        /// <exception cref="ArgumentException">The property <paramref name="key"/> does not exists.</exception>
        /// <exception cref="NotSupportedException">The type <paramref name="type"/> is not supported for deserialization.</exception>
        /// <remarks>Native types: <b>string</b>, <b>char</b>, <b>bool</b>, <b>byte</b>, <b>sbyte</b>, <b>DateTime</b>, <b>decimal</b>, <b>double</b> and <b>float</b>, <b>int</b>, <b>long</b>, <b>short</b>, <b>uint</b>, <b>ulong</b>, <b>ushort</b>.</remarks>
        public object GetAs(string key, Type type)
        {
            if (key.IsNullOrEmpty())
            {
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(key));
            }
            // A missing key throws, while TryGetAs returns false for the same case.
            if (!TryGetValue(key, out var value))
            {
                throw new ArgumentException($"Setting key '{key}' was not found.");
            }

            // A stored null value returns null even when type is a value type.
            return Deserialize(value, type);
        }

        /// <summary>
        /// Gets the value asociated with the specified <paramref name="key"/>  with unbox conversion of type <paramref name="type"/>.
        /// </summary>
        /// <param name="key">The key of the value to get.</param>
        /// <param name="type"><see cref="Type"/> of value.</param>
        /// <param name="value">When this method returns, contains the value associated with the specified <paramref name="key"/>, if the <paramref name="key"/> is found; otherwise, <paramref name="key"/>.</param>
        /// <returns><b>true</b> if the value exists; otherwise <b>false</b>.</returns>
        /// <exception cref="ArgumentException"><paramref name="key"/> is null or empty string.</exception>
        /// <remarks>Native types: <b>string</b>, <b>char</b>, <b>bool</b>, <b>byte</b>, <b>sbyte</b>, <b>DateTime</b>, <b>decimal</b>, <b>double</b> and <b>float</b>, <b>int</b>, <b>long</b>, <b>short</b>, <b>uint</b>, <b>ulong</b>, <b>ushort</b>.</remarks>
        public bool TryGetAs(string key, Type type, out object value)
        {
            if (key.IsNullOrEmpty())
            {
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(key));
            }

            var success = TryGetValue(key, out var rawValue);

            if (success)
            {
                value = Deserialize(rawValue, type);
                return success;
            }

            // Missing key yields the type's default, e.g. 0 for int or null for string, with false
            // returned.
            value = type.GetDefaultValue();
            return success;
        }
        
        /// <summary>
        /// Sets the the specified <paramref name="key"/> with serialized <paramref name="value"/>.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public void Set(string key, object value)
        {
            if (key.IsNullOrEmpty())
            {
                throw new ArgumentException(ValidationMessages.NotEmpty, nameof(key));
            }

            // Serialization errors are wrapped in SerializationException before anything is
            // stored.
            var serializedValue = SerializeInternal(value);
            // Overwrites an existing key; a handler may cancel it, in which case Set returns
            // silently with the old value kept.
            Insert(key, serializedValue);
        }

        /// <summary>
        /// Determines whether the value with specified <paramref name="key"/> is set.
        /// </summary>
        /// <param name="key">The key of the value to get.</param>
        /// <returns><b>true</b> if value is set; otherwise <b>false</b>.</returns>
        public bool IsSet(string key) => ContainsKey(key);

        /// <summary>
        /// Removes the value with the specified <paramref name="key"/>.
        /// </summary>
        /// <param name="key">The key of the value to remove.</param>
        public void UnSet(string key) => Remove(key);


        private string SerializeInternal(object value)
        {
            try
            {
                return Serialize(value);
            }
            catch (Exception ex)
            {
                // value.GetType() throws NullReferenceException if value is null here.
                throw new SerializationException($"Unable to serialize '{value.GetType()}'.", ex);
            }
        }

        /// <param name="value">Value to serialize.</param>
        /// <returns>Serialized <paramref name="value"/>.</returns>
        /// <exception cref="InvalidCastException">The type <paramref name="value"/> is not supported for serialization.</exception>
        /// <remarks>Native types: <b>string</b>, <b>char</b>, <b>bool</b>, <b>byte</b>, <b>sbyte</b>, <b>DateTime</b>, <b>decimal</b>, <b>double</b> and <b>float</b>, <b>int</b>, <b>long</b>, <b>short</b>, <b>uint</b>, <b>ulong</b>, <b>ushort</b>.</remarks>
        protected virtual string Serialize(object value) => Convert.ToString(value);

        /// <summary>
        /// Deserializes <paramref name="value"/> to specified <paramref name="type"/>.
        /// </summary>
        /// <param name="value">Settings value.</param>
        /// <param name="type"><see cref="Type"/> of value.</param>
        /// <returns>Deserialized value of type <paramref name="type"/> from <paramref name="value"/>.</returns>
        /// <exception cref="NotSupportedException">The type <paramref name="type"/> is not supported for deserialization.</exception>
        /// <remarks>Native types: <b>string</b>, <b>char</b>, <b>bool</b>, <b>byte</b>, <b>sbyte</b>, <b>DateTime</b>, <b>decimal</b>, <b>double</b> and <b>float</b>, <b>int</b>, <b>long</b>, <b>short</b>, <b>uint</b>, <b>ulong</b>, <b>ushort</b>.</remarks>
        protected virtual object Deserialize(string value, Type type)
        {
            // Null is checked before type, so a null value with a null type returns null rather
            // than throwing.
            if (value == null)
            {
                return null;
            }

            if (type is null)
            {
                throw new ArgumentNullException(nameof(type));
            }

            if (type == typeof(string))
            {
                return Convert.ToString(value);
            }
            if (type == typeof(bool))
            {
                return Convert.ToBoolean(value);
            }
            if (type == typeof(byte))
            {
                return Convert.ToByte(value);
            }
            if (type == typeof(sbyte))
            {
                return Convert.ToSByte(value);
            }
            if (type == typeof(DateTime))
            {
                // Parsing uses the current culture, as do the decimal, double and float
                // conversions; the same text can parse differently on another machine.
                return Convert.ToDateTime(value);
            }
            if (type == typeof(decimal))
            {
                return Convert.ToDecimal(value);
            }
            if (type == typeof(double))
            {
                return Convert.ToDouble(value);
            }
            if (type == typeof(float))
            {
                return Convert.ToSingle(value);
            }
            if (type == typeof(char))
            {
                return Convert.ToChar(value);
            }
            if (type == typeof(int))
            {
                // Out-of-range text such as "300" for byte throws OverflowException; malformed
                // text throws FormatException.
                return Convert.ToInt32(value);
            }
            if (type == typeof(long))
            {
                return Convert.ToInt64(value);
            }
            if (type == typeof(short))
            {
                return Convert.ToInt16(value);
            }
            if (type == typeof(uint))
            {
                return Convert.ToUInt32(value);
            }
            if (type == typeof(ulong))
            {
                return Convert.ToUInt64(value);
            }
            if (type == typeof(ushort))
            {
                return Convert.ToUInt16(value);
            }

            // Types outside the list above, including enums and nullable types, end here.
            throw new NotSupportedException($"Type '{type}' is not supported as configuration value.");
        }

        /// <summary>
        /// Raises the setting changing event.
        /// </summary>
        /// <param name="args">Setting changing event parameters.</param>
        /// <exception cref="ArgumentNullException">The value can not be null.</exception>
        private void RaiseSettingChanging(SettingChangingEventArgs args)
        {
            if (args is null)
            {
                throw new ArgumentNullException(nameof(args));
            }

            // Handlers run synchronously on the caller's thread; any of them may set Cancel.
            OnSettingChanging(args);
            SettingChanging?.Invoke(this, args);
        }

        /// <summary>
        /// Called when setting value changes.
        /// </summary>
        /// <param name="args">Setting changing event parameters.</param>
        protected virtual void OnSettingChanging(SettingChangingEventArgs args)
        {}


        /// <summary>
        /// With add true, Add throws ArgumentException on an existing key; the current callers
        /// always use the overwrite path.
        /// </summary>
        private void Insert(string key, string value, bool add = false)
        {
            var args = new SettingChangingEventArgs(key, value);
            RaiseSettingChanging(args);

            // Cancelling leaves the dictionary unchanged without reporting it to the caller.
            if (args.Cancel)
            {
                return;
            }

            if (add)
            {
                this.Add(key, value);
            }
            else
            {
                // The indexer inserts a new key or replaces the existing value.
                this[key] = value;
            }
        }
    }
}
