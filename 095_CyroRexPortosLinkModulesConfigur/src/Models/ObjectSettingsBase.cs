using System;
using System.Collections;
using System.Collections.Generic;

using CyroRex.Portos.Link.Infrastructure.Services;

namespace CyroRex.Portos.Link.Modules.Configuration.Models
{
    /// <summary>
    /// Provides a settings that uses an <see cref="IDictionary{TItem1,TItem2}"/> of settings. This class is an abstract class.
    /// </summary>
    /// <seealso cref="ISettings" />
    /// <seealso cref="IReadOnlySetings" />
    public abstract class ObjectSettingsBase : ISettings, IReadOnlySetings, IDictionary<string, object>
    {
        public abstract void Save();

        /// <summary>
        /// The dictionary passed in is kept by reference, not copied, so any other holder of it
        /// sees every change.
        /// </summary>
        protected IDictionary<string, object> Items { get; }

        public event EventHandler<SettingChangingEventArgs> SettingChanging;

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectSettingsBase" /> class.
        /// </summary>
        public ObjectSettingsBase()
            : this(new Dictionary<string, object>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObjectSettingsBase" /> class.
        /// </summary>
        /// <param name="settings">The settings.</param>
        /// <exception cref="ArgumentNullException">settings</exception>
        public ObjectSettingsBase(IDictionary<string, object> settings)
        {
            if (settings == null)
                throw new ArgumentNullException(nameof(settings));

            Items = settings;
        }

        /// <summary>
        /// Gets the through specified setting value. If setting was not found, exception is thrown.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        /// <exception cref="ArgumentException">Setting key '{key}' was not found.</exception>
        public T GetAs<T>(string key)
        {
            // An empty key is rejected as well, but still reported as ArgumentNullException.
            if (string.IsNullOrEmpty(key))
                throw new ArgumentNullException(nameof(key));

            if (!Items.TryGetValue(key, out object value))
                throw new ArgumentException($"Setting key '{key}' was not found.");

            // A type mismatch in the stored value surfaces here as an exception from Deserialize
            // or from the cast.
            var result = (T)Deserialize(value, typeof(T));

            return result;
        }

        /// <summary>
        /// Gets the through specified setting value. If setting does not exists, it returns default value for T.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <returns></returns>
        public virtual T GetAsOrDefault<T>(string key)
        {
            // An existing key whose value converts to null returns null, not default(T); only a
            // missing key gives default(T).
            if (string.IsNullOrEmpty(key))
                throw new ArgumentNullException(nameof(key));

            if (Items.TryGetValue(key, out object value))
            {
                return (T)Deserialize(value, typeof(T));
            }

            return default(T);
        }

        /// <summary>
        /// Gets the through specified setting value. If setting does not exists, default value is returned.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key">The key.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns></returns>
        public virtual T GetAsOrDefault<T>(string key, T defaultValue)
        {
            if (string.IsNullOrEmpty(key))
                throw new ArgumentNullException(nameof(key));

            if (Items.TryGetValue(key, out object value))
            {
                return (T)Deserialize(value, typeof(T));
            }

            // The given default is returned only when the key is absent, never when conversion
            // fails.
            return defaultValue;
        }

        protected abstract object Serialize(object value);
        protected abstract object Deserialize(object value, Type type);

        /// <summary>
        /// Assign the setting under the specified key and value.
        /// </summary>
        /// <param name="key">The key.</param>
        /// <param name="value">The value.</param>
        public virtual void Set<T>(string key, T value)
        {
            if (string.IsNullOrEmpty(key))
                throw new ArgumentNullException(nameof(key));

            // Values are stored as given; serialization happens only when the whole file is saved.
            object encodedValue = SerializeInternal(value);
            
            Items[key] = encodedValue;

            // The event fires after the value has been stored, despite its name, and Set does not
            // save to disk.
            RaiseSettingChanging(new SettingChangingEventArgs(key, value));
        }

        /// <summary>
        /// Resets the specified settings value.
        /// </summary>
        /// <param name="key">The key.</param>
        public virtual void UnSet<T>(string key)
        {
            // This keeps the key with a default value, so IsSet stays true; Unset&lt;T&gt; removes
            // the key instead.
            Set<T>(key, default(T));
        }
        
        /// <summary>
        /// Checks if specified setting is set.
        /// </summary>
        /// <param name="key">The key.</param>
        public virtual bool IsSet(string key)
        {
            if (string.IsNullOrEmpty(key))
                throw new ArgumentNullException(nameof(key));

            return Items.ContainsKey(key);
        }

        private object SerializeInternal(object value)
        {
            try
            {
                return Serialize(value);
            }
            catch (Exception ex)
            {
                // value.GetType() throws NullReferenceException when value is null.
                throw new System.Runtime.Serialization.SerializationException($"Unable to serialize '{value.GetType()}'.", ex);
            }
        }

        /// <summary>
        /// Unlike UnSet, this removes the key entirely, with no key check and no change event.
        /// </summary>
        public void Unset<T>(string key)
        {
            Items.Remove(key);
        }

        public IDictionary<string, object> ToDictionary()
        {
            // Returns the live backing dictionary, not a copy.
            return Items;
        }

        private void RaiseSettingChanging(SettingChangingEventArgs args)
        {
            if (args == null)
                throw new ArgumentNullException(nameof(args));

            SettingChanging?.Invoke(this, args);
        }

        #region IDictionary<string,object> implementation

        void IDictionary<string, object>.Add(string key, object value)
        {
            Items.Add(key, value);
        }

        bool IDictionary<string, object>.ContainsKey(string key)
        {
            return Items.ContainsKey(key);
        }

        ICollection<string> IDictionary<string, object>.Keys => Items.Keys;

        bool IDictionary<string, object>.Remove(string key)
        {
            return Items.Remove(key);
        }

        bool IDictionary<string, object>.TryGetValue(string key, out object value)
        {
            return Items.TryGetValue(key, out value);
        }

        ICollection<object> IDictionary<string, object>.Values => Items.Values;

        /// <summary>
        /// The explicit dictionary members write straight to Items, skipping Serialize and the
        /// SettingChanging event.
        /// </summary>
        object IDictionary<string, object>.this[string key] { get => Items[key]; set => Items[key] = value; }

        void ICollection<KeyValuePair<string, object>>.Add(KeyValuePair<string, object> item)
        {
            Items.Add(item);
        }

        void ICollection<KeyValuePair<string, object>>.Clear()
        {
            Items.Clear();
        }

        bool ICollection<KeyValuePair<string, object>>.Contains(KeyValuePair<string, object> item)
        {
            return Items.Contains(item);
        }

        void ICollection<KeyValuePair<string, object>>.CopyTo(KeyValuePair<string, object>[] array, int arrayIndex)
        {
            Items.CopyTo(array, arrayIndex);
        }

        int ICollection<KeyValuePair<string, object>>.Count => Items.Count;

        bool ICollection<KeyValuePair<string, object>>.IsReadOnly => Items.IsReadOnly;

        bool ICollection<KeyValuePair<string, object>>.Remove(KeyValuePair<string, object> item)
        {
            return Items.Remove(item);
        }

        IEnumerator<KeyValuePair<string, object>> IEnumerable<KeyValuePair<string, object>>.GetEnumerator()
        {
            return Items.GetEnumerator();
        }
        
        IEnumerator IEnumerable.GetEnumerator()
        {
            return Items.GetEnumerator();
        }

        #endregion
    }
}
