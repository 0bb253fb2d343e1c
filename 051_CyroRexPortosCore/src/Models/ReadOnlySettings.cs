using CyroRex.Data;
using CyroRex.Portos.Core.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Basic implementation of <see cref="IReadOnlySettings"/>.
    /// <para/>
    /// Entries can not be changed once object is created.
    /// </summary>
    /// <remarks>
    /// Implements the <see href="https://en.wikipedia.org/wiki/Delegation_pattern">delegation</see> pattern.
    /// </remarks>
    public class ReadOnlySettings : IReadOnlySettings,
                                    IDeepCloneable<ReadOnlySettings>
    {
        /// <summary>
        /// All reads delegate to this private Settings instance; it is never exposed, so entries
        /// cannot change after construction.
        /// </summary>
        private readonly Settings settings;


        /// <summary>
        /// Initialize empty <see cref="ReadOnlySettings"/>.
        /// </summary>
        public ReadOnlySettings()
        {
            // Starts empty; nothing in this class adds entries later.
            settings = new Settings();
        }

        /// <summary>
        /// Initializes new instance of <see cref="ReadOnlySettings"/> with <paramref name="dict"/>.
        /// </summary>
        /// <param name="dict">The <see cref="IDictionary{TKey, TValue}"/> to be used as collection.</param>
        /// <exception cref="ArgumentNullException"><paramref name="dict"/> is null.</exception>
        public ReadOnlySettings(IDictionary<string, string> dict)
        {
            // Null dict throws ArgumentNullException from the SettingsBase constructor; the
            // entries are copied, so later changes to dict are not seen.
            settings = new Settings(dict);
        }

        /// <summary>
        /// Initializes new instance of <see cref="ReadOnlySettings"/> with <paramref name="settings"/>.
        /// </summary>
        /// <param name="settings">The <see cref="ReadOnlySettings"/> to be used as collection.</param>
        public ReadOnlySettings(ReadOnlySettings settings) : this()
        {
            // Replaces the empty Settings created by this(); copying through ToDictionary keeps
            // the two instances independent. A null argument throws NullReferenceException, not
            // ArgumentNullException.
            this.settings = new Settings(settings.ToDictionary());
        }


        /// <summary>
        /// Returns a deep copy of this instance.
        /// <para/>
        /// Changes to the new object will not affect the original one.
        /// </summary>
        /// <returns>New instance of <see cref="ReadOnlySettings"/></returns>
        public ReadOnlySettings DeepClone() => new ReadOnlySettings(this);


        /// <summary>
        /// Returns a deep copy of this instance.
        /// <para/>
        /// Changes to the new object will not affect the original one.
        /// </summary>
        /// <returns>New instance of <see cref="ReadOnlySettings"/></returns>
        object IDeepCloneable.DeepClone() => DeepClone();


        /// <summary>
        /// Gets the value associated with the specified <paramref name="key"/>  with unbox conversion of type <typeparamref name="T"/>.
        /// </summary>
        /// <param name="key">The key of the value to get.</param>
        /// <returns>The value with unbox conversion of type <typeparamref name="T"/>.</returns>
        /// <exception cref="ArgumentException"><paramref name="key"/> is null or empty string.</exception>
        /// <exception cref="ArgumentException">The property <paramref name="key"/> does not exists.</exception>
        /// <exception cref="NotSupportedException">The type <typeparamref name="T"/> is not supported for deserialization.</exception>
        /// <remarks>Native types: <b>string</b>, <b>char</b>, <b>bool</b>, <b>byte</b>, <b>sbyte</b>, <b>DateTime</b>, <b>decimal</b>, <b>double</b> and <b>float</b>, <b>int</b>, <b>long</b>, <b>short</b>, <b>uint</b>, <b>ulong</b>, <b>ushort</b>.</remarks>
        public virtual T GetAs<T>(string key) => settings.GetAs<T>(key);

        /// <summary>
        /// Gets the value associated with the specified <paramref name="key"/>  with unbox conversion of type <typeparamref name="T"/>.
        /// </summary>
        /// <typeparam name="T">The expected type of value</typeparam>
        /// <param name="key">The key of the value to get.</param>
        /// <param name="value">When this method returns, contains the value associated with the specified <paramref name="key"/>, if the <paramref name="key"/> is found; otherwise, <paramref name="key"/>.</param>
        /// <returns><b>true</b> if the value exists; otherwise <b>false</b>.</returns>
        /// <exception cref="ArgumentException"><paramref name="key"/> is null or empty string.</exception>
        /// <remarks>Native types: <b>string</b>, <b>char</b>, <b>bool</b>, <b>byte</b>, <b>sbyte</b>, <b>DateTime</b>, <b>decimal</b>, <b>double</b> and <b>float</b>, <b>int</b>, <b>long</b>, <b>short</b>, <b>uint</b>, <b>ulong</b>, <b>ushort</b>.</remarks>
        public virtual bool TryGetAs<T>(string key, out T value) => settings.TryGetAs(key, out value);

        /// <summary>
        /// Gets the value associated with the specified <paramref name="key"/> with unbox conversion of type <typeparamref name="T"/>. Or <b>default(<typeparamref name="T"/>)</b> if key is not found.
        /// <para/>
        /// Value types that distinguish between 'missing' and 'default' values (such as primitive types) will never receive default.
        /// </summary>
        /// <typeparam name="T">The expected type of value</typeparam>
        /// <param name="key">The key of the value to get.</param>
        /// <returns>The value associated with the specified <paramref name="key"/> with default conversion of type <typeparamref name="T"/>. Or <b>default(<typeparamref name="T"/>)</b> if key is not found.</returns>
        /// <exception cref="ArgumentException"><paramref name="key"/> is null or empty string.</exception>
        /// <exception cref="NotSupportedException">The type <typeparamref name="T"/> is not supported for deserialization.</exception>
        /// <remarks>Native types: <b>string</b>, <b>char</b>, <b>bool</b>, <b>byte</b>, <b>sbyte</b>, <b>DateTime</b>, <b>decimal</b>, <b>double</b> and <b>float</b>, <b>int</b>, <b>long</b>, <b>short</b>, <b>uint</b>, <b>ulong</b>, <b>ushort</b>.</remarks>
        public virtual T GetAsOrDefault<T>(string key) => settings.GetAsOrDefault<T>(key);

        /// <summary>
        /// Gets the value associated with the specified <paramref name="key"/> with unbox conversion of type <typeparamref name="T"/>. Or <paramref name="defaultValue"/> if key is not found.
        /// <para/>
        /// Value types that distinguish between 'missing' and 'default' values (such as primitive types) will never receive default.
        /// </summary>
        /// <typeparam name="T">The expected type of value</typeparam>
        /// <param name="key">The key of the value to get.</param>
        /// <param name="defaultValue">The default value.</param>
        /// <returns>The value associated with the specified <paramref name="key"/> with default conversion of type <typeparamref name="T"/>. Or <paramref name="defaultValue"/> if key is not found.</returns>
        /// <exception cref="ArgumentException"><paramref name="key"/> is null or empty string.</exception>
        /// <exception cref="NotSupportedException">The type <typeparamref name="T"/> is not supported for deserialization.</exception>
        /// <remarks>Native types: <b>string</b>, <b>char</b>, <b>bool</b>, <b>byte</b>, <b>sbyte</b>, <b>DateTime</b>, <b>decimal</b>, <b>double</b> and <b>float</b>, <b>int</b>, <b>long</b>, <b>short</b>, <b>uint</b>, <b>ulong</b>, <b>ushort</b>.</remarks>
        public virtual T GetAsOrDefault<T>(string key, T defaultValue) => settings.GetAsOrDefault(key, defaultValue);

        /// <summary>
        /// Determines whether the value with specified <paramref name="key"/> is set.
        /// </summary>
        /// <param name="key">The key of the value to get.</param>
        /// <returns><b>true</b> if value is set; otherwise <b>false</b>.</returns>
        /// <exception cref="ArgumentException"><paramref name="key"/> is null or empty string.</exception>
        public virtual bool IsSet(string key) => settings.IsSet(key);

        /// <summary>
        /// Returns setting collection as <see cref="Dictionary{TKey, TValue}"/>.
        /// </summary>
        /// <returns><see cref="Dictionary{TKey, TValue}"/> of settings.</returns>
        public virtual Dictionary<string, string> ToDictionary() => new Dictionary<string, string>(settings);

        /// <summary>
        /// Returns a <see cref="ReadOnlyDictionary{TKey, TValue}"/> that wraps setting collection as <see cref="ReadOnlyDictionary{TKey, TValue}"/>.
        /// </summary>
        /// <returns>The <see cref="ReadOnlyDictionary{TKey, TValue}"/>.</returns>
        public ReadOnlyDictionary<string, string> ToReadOnlyDictionary() => new ReadOnlyDictionary<string, string>(ToDictionary());

        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>An <see cref="IEnumerator"/> object that can be used to iterate through the collection.</returns>
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => ((IEnumerable<KeyValuePair<string, string>>)settings).GetEnumerator();
        
        /// <summary>
        /// Returns an enumerator that iterates through a collection.
        /// </summary>
        /// <returns>An <see cref="IEnumerator"/> object that can be used to iterate through the collection.</returns>
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
