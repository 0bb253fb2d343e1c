/*
 * Holds string settings on top of SettingsBase and adds typed reads and writes plus value
 * equality. Each typed read passes typeof(T) to the base lookup and casts the object it returns to
 * T. Equality and hashing both go through one shared SettingsComparer. That comparer compares the
 * key/value pairs with a CollectionComparer built on ItemComparer, so keys match case-sensitively
 * while values ignore case: {"Mode":"On"} equals {"Mode":"on"} but not {"mode":"On"}.
 */
using System;
using System.Collections.Generic;

using CyroRex.Collections.Comparers;
using CyroRex.Data;
using CyroRex.Portos.Core.Interfaces;


namespace CyroRex.Portos.Core.Models
{
        public class Settings : SettingsBase, ISettings, IDeepCloneable<Settings>, IEquatable<Settings>
        {
                /// <summary>
                /// One instance serves both GetHashCode and Equals, so the two always apply the
                /// same pair rules.
                /// </summary>
                private static readonly SettingsComparer settingsComparer = SettingsComparer.Instance;

                public Settings() { }

            public Settings( IDictionary<string, string> dict ) : base(dict) { }

                public Settings( Settings settings ) : base(settings) { }

                private sealed class SettingsComparer : IEqualityComparer<Settings>
                {
                        public static readonly SettingsComparer Instance = new SettingsComparer();

                        private readonly CollectionComparer<KeyValuePair<string, string>> collectionComparer 
                                                                                      = new CollectionComparer<KeyValuePair<string, string>>(equalityComparer: ItemComparer.Instance);

                        public bool Equals( Settings x, Settings y ) 
                        { 
                                return collectionComparer.Equals(x, y);
                        }

                        public int GetHashCode( Settings settings ) 
                        { 
                                return collectionComparer.GetHashCode(settings);
                        }
                }

                
                private sealed class ItemComparer : IEqualityComparer<KeyValuePair<string, string>>
                {
                        public static readonly ItemComparer Instance = new ItemComparer();

                        /// <summary>
                        /// The key must match exactly; the value matches ignoring case.
                        /// </summary>
                        public bool Equals( KeyValuePair<string, string> x, KeyValuePair<string, string> y ) 
                        { 
                                return string.Equals(x.Key, y.Key, StringComparison.Ordinal) &&
                                       string.Equals(x.Value, y.Value, StringComparison.OrdinalIgnoreCase);
                        }

                        /// <summary>
                        /// Mixes the key hash, then the value hash, by xor and multiplication. The
                        /// value is hashed with OrdinalIgnoreCase, so "On" and "on" hash alike, as
                        /// Equals requires.
                        /// </summary>
                        public int GetHashCode( KeyValuePair<string, string> item )
                        {
                                var result  = unchecked((int)2166136261);
                                    result *= 16777619;
                                    // A null Key makes the lifted xor null, so the ?? 0 resets
                                    // result to 0 rather than keeping the seed; the value step
                                    // below works the same way for a null Value.
                                    result  = (result ^ item.Key?.GetHashCode()) ?? 0;
                                    result *= 16777619;
                                    result  = (result ^ (item.Value is null ? (int?)null : StringComparer.OrdinalIgnoreCase.GetHashCode(item.Value))) ?? 0;

                                return result;
                        } 
                }

                public T GetAs<T>(string key) => (T)base.GetAs(key, typeof(T));

                /// <summary>
                /// When the key is not found, value is default(T), such as null for string or 0 for
                /// int.
                /// </summary>
                public bool TryGetAs<T>(string key, out T value)
                {
                        var found = TryGetAs(key, typeof(T), out var result);
                        value = found ? (T)result : default!;
                        return found;
                }

                public T GetAsOrDefault<T>(string key) => GetAsOrDefault<T>(key, default!);

                /// <summary>
                /// The caller's default is returned only when the typed lookup fails.
                /// </summary>
                public T GetAsOrDefault<T>(string key, T defaultValue)
                {
                        return TryGetAs(key, typeof(T), out var result) ? (T)result : defaultValue;
                }

                public void Set<T>(string key, T value)
                {
                        base.Set(key, (object)value!);
                }

                /// <summary>
                /// Kept private and reached only through the two explicit interface
                /// implementations, which both copy through the copy constructor.
                /// </summary>
                private Settings DeepClone() => new Settings(this);

                Settings IDeepCloneable<Settings>.DeepClone() => DeepClone();

                object IDeepCloneable.DeepClone() => DeepClone();

                public override int GetHashCode() => settingsComparer.GetHashCode(this);

                public override bool Equals( object obj ) => Equals(obj as Settings);

                public bool Equals( Settings other ) => Equals(this, other);

                public static bool Equals( Settings first, Settings second ) => settingsComparer.Equals(first!, second!);


                public static bool operator ==( Settings first, Settings second ) => Equals(first, second);

                public static bool operator !=( Settings first, Settings second ) => !Equals(first, second);

                /// <summary>
                /// Returns a new dictionary using the default ordinal string comparer; editing it
                /// leaves these settings unchanged.
                /// </summary>
                public Dictionary<string, string> ToDictionary() => new Dictionary<string, string>(this);
        }
}
