/*
 * Holds key/value metadata in a mutable Meta and a read-only ReadOnlyMeta, each built on its own
 * base class, with conversion between the two, cloning and merging. When two Meta are merged, the
 * later source overwrites earlier keys. MetaPath builds and splits hierarchical keys joined by
 * ':'. IMeta and IMetaScope describe a tree of scopes, and IMetaExtensions turns any IMeta into
 * one of the two concrete classes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace WellaLio.Configuration
{
    //<summary>
    //Represents a mutable meta(info)
    //</summary>
    internal class Meta : MetaBase, IEquatable<Meta>, ICloneable
    {
        public Meta() : base() { }

        public Meta(Meta meta) : base(meta) { }

        public Meta(ReadOnlyMeta meta) : base(meta) { }

        public Meta(IDictionary<string, MetaValue> data) : base(data) { }

        public Meta(IDictionary<string, string> data) : base(data) { }

        #region MetaBase

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns false for null and for objects that are not Meta, then defers to Equals(Meta).
        /// </summary>
        public override bool Equals(object obj)
        {
            return (obj is Meta m && Equals(m));
        }

        #endregion

        #region IEquatable<Meta>

        public bool Equals(Meta other)
        {
            return base.Equals(other);
        }

        #region Static functions

        /// <summary>
        /// Comparison rules live in ReadOnlyMetaBase.Equals; this overload only forwards to it.
        /// </summary>
        public static bool Equals(Meta first, Meta second)
        {
            return ReadOnlyMetaBase.Equals(first, second);
        }

        #endregion Static functions

        #endregion IEquatable<Meta>

        #region IMergable<Meta>

        ///<summary>
        ///Merger the argument into the current
        ///</summary>
        public void MergeWith(Meta meta)
        {
            // A null argument leaves this instance unchanged.
            if (meta == null) return;
            // Each key of the argument overwrites the same key here, so the argument wins: {a:1,
            // b:2} merged with {b:3} gives {a:1, b:3}, and keys absent from the argument stay as
            // they are.
            foreach (var item in meta.ToDictionary())
                Data[item.Key] = item.Value;
        }

        ///<summary>
        ///Join a new both arguments and creates a new
        ///</summary>
        ///<param name="first">first meta</param>
        ///<param name="second">second meta</param>
        ///<exception name="ArgumentNullException"><paramref name="first"/> or <paramref name="second"/> is null.</exception>
        public static Meta Merge(Meta first, Meta second)
        {
            if (first == null)
                throw new ArgumentNullException(nameof(first));

            if (second == null)
                throw new ArgumentNullException(nameof(second));

            // Entries of second are written over those of first in this dictionary, and a new Meta
            // is built from it, so on a shared key second's value wins.
            var dic = first.ToDictionary();
            foreach (var item in second.ToDictionary())
                dic[item.Key] = item.Value;

            return new Meta(dic);
        }

        ///<summary>
        ///Same as <see cref="Merge(Meta,Meta)"/>, but also accepts null
        ///</summary>
        public static Meta MergeOrDefault(Meta first, Meta second)
        {
            // The same reference, including both arguments null, is returned as is without
            // merging.
            if (object.ReferenceEquals(first, second))
                return first;

            // When one side is null the other instance itself is returned, not a new Meta; only
            // when both are non-null does Merge build a new one.
            if (first == null)
                return second;

            if (second == null)
                return first;

            return Merge(first, second);
        }

        /// <summary>
        /// Merege single or multiple collections
        /// by iterative one-by-one merge action.
        /// </summary>
        /// <param name="items"></param>
        public static Meta Merge(params Meta[] items)
        {
            // Null or empty input gives null rather than an empty Meta.
            if (items == null || items.Length == 0)
                return null;

            // Null elements are dropped; if every element is null the result is null.
            List<Meta> list = items.Where(i => i != null).OfType<Meta>().ToList();

            if (list.Count == 0)
                return null;

            // The first non-null item is merged into in place and returned, so that caller's
            // object is modified and later items overwrite earlier keys. For Merge(null, A, B), A
            // receives B's entries and A itself is returned.
            var meta = list[0];

            for (int i = 1; i < list.Count; i++)
                meta.MergeWith(list[i]);

            return meta;
        }

        #endregion IMergable<Meta>

        public ReadOnlyMeta ToReadOnlyMeta()
        {
            return new ReadOnlyMeta(this);
        }

        public Meta Clone()
        {
            return new Meta(this);
        }

        object ICloneable.Clone() => Clone();
    }

    //<summary>
    //Represents an immutable meta(info)
    //</summary>
    internal class ReadOnlyMeta :
        ReadOnlyMetaBase, IEquatable<ReadOnlyMeta>, ICloneable
    {
        /// <summary>
        /// Created once for the type; every use of Empty refers to the same object.
        /// </summary>
        public readonly static ReadOnlyMeta Empty = new ReadOnlyMeta();

        public ReadOnlyMeta() : base() { }

        public ReadOnlyMeta(ReadOnlyMeta meta) : base(meta) { }

        public ReadOnlyMeta(Meta meta) : base(meta) { }

        public ReadOnlyMeta(IDictionary<string, MetaValue> data) : base(data) { }

        public ReadOnlyMeta(IDictionary<string, string> data) : base(data) { }

        #region ReadOnlyMetaBase

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Returns false for null and for objects that are not ReadOnlyMeta, then defers to
        /// Equals(ReadOnlyMeta).
        /// </summary>
        public override bool Equals(object obj)
        {
            return (obj is ReadOnlyMeta m && Equals(m));
        }

        #endregion ReadOnlyMetaBase

        #region IEquatable<ReadOnlyMeta>

        public bool Equals(ReadOnlyMeta other)
        {
            return base.Equals(other);
        }

        #endregion IEquatable<ReadOnlyMeta>

        public Meta ToMeta()
        {
            return new Meta(this);
        }

        public ReadOnlyMeta Clone()
        {
            return new ReadOnlyMeta(this);
        }

        object ICloneable.Clone() => Clone();

        /// <summary>
        /// Returns a new immutable metadata which is the result of the merger of the
        /// current with the given arguments.
        /// </summary>
        /// <exception cref="ConfigurationException"/>
        /// <exception cref="ArgumentException"/>
        /// <param name="meta"></param>
        public ReadOnlyMeta MergeWith(ReadOnlyMetaBase meta)
        {
            // The combining rule lives in the base class's MergeData; the result is always a new
            // ReadOnlyMeta wrapping its output.
            return new ReadOnlyMeta(MergeData(this, meta));
        }

        
        ///<summary>
        ///Creates a new immutable metadata by stacking
        ///(consequtive mergers) of the given collection.
        ///</summary>
        ///<exception name="ConfigurationException"/>
        ///<exception name="ArgumentException"/>
        ///<param name="list">elements of the collection</param>
        public static ReadOnlyMeta Merge(params ReadOnlyMetaBase[] list)
        {
            // MergeData may return null, and that null is passed through as the result instead of
            // an empty ReadOnlyMeta.
            var registry = MergeData(list);
            return registry == null ? null : new ReadOnlyMeta(registry);
        }
    }

    static class MetaPath
    {
        /// <summary>
        /// Separator between path segments, as in "a:b:c".
        /// </summary>
        public static readonly string KeyDelimiter = ":";
        public static string Combine(params string[] pathSegments)
        {
            // The cast selects the IEnumerable overload; without it the string[] argument would
            // bind to this params overload again and recurse forever.
            return Combine((IEnumerable<string>)pathSegments);
        }

        public static string Combine(IEnumerable<string> pathSegments)
        {
            // Segments are joined as given: Combine("a", "b") gives "a:b", an empty segment leaves
            // two adjacent delimiters, and no segments give an empty string.
            return string.Join(KeyDelimiter, pathSegments);
        }

        /// <summary>
        /// Null input gives null output, as the attribute tells nullable analysis; otherwise the
        /// text after the last delimiter is returned.
        /// </summary>
        [return: NotNullIfNotNull("path")]
        public static string? GetSectionKey(string? path)
        {
            if (string.IsNullOrEmpty(path))
                return path;

            // Example: "a:b:c" gives "c", "a" has no delimiter and is returned whole, and "a:"
            // gives an empty string.
            var index = path.LastIndexOf(KeyDelimiter, StringComparison.OrdinalIgnoreCase);
            return index == -1 ? path : path.Substring(index + 1);
        }

        public static string? GetParentPath(string? path)
        {
            // Unlike GetSectionKey, empty input gives null here rather than the empty string.
            if (string.IsNullOrEmpty(path))
                return null;

            int index = path.LastIndexOf(KeyDelimiter, StringComparison.OrdinalIgnoreCase);
            // "a:b:c" gives "a:b"; a path with no delimiter has no parent, so the result is null.
            return index == -1 ? null : path.Substring(0, index);
        }
    }

    interface IMeta
    {
        MetaValue? this[string key] { get; }

        IMetaScope GetScope(string key);

        IEnumerable<IMetaScope> GetChildren();

        IDictionary<string, MetaValue> ToDictionary();
    }

    static class IMetaExtensions
    {
        ///<summary>
        ///Creates a new mutable metadata instance based on the given content.
        ///</summary>
        ///<exception cref="ArgumentNullException"/>
        public static Meta ToMeta(this IMeta self)
        {
            if (self == null)
                throw new ArgumentNullException(nameof(self));

            // An instance that already is a Meta is returned itself, so changes made through the
            // result also change the source; any other IMeta yields a new Meta built from its
            // dictionary.
            if (self is Meta target)
                return target;

            target = new Meta(self.ToDictionary());
            return target;
        }

        ///<summary>
        ///Creates a new immutable metadata instance based on the given content.
        ///</summary>
        ///<exception cref="ArgumentNullException"/>
        public static ReadOnlyMeta ToReadOnlyMeta(this IMeta self)
        {
            if (self == null)
                throw new ArgumentNullException(nameof(self));

            // Same shortcut as ToMeta: an existing ReadOnlyMeta is returned as is, otherwise a new
            // one is built from the dictionary.
            if (self is ReadOnlyMeta target)
                return target;

            target = new ReadOnlyMeta(self.ToDictionary());
            return target;
        }

        private static IDictionary<string, MetaValue> ToDictionary(this IMeta meta)
        {
            return meta.GetData().ToDictionary(i => i.Key, i => i.Value, ReadOnlyMetaBase.KeyComparer);
        }

        /// <exception cref="ArgumentNullException"/>
        private static IEnumerable<KeyValuePair<string, MetaValue>> GetData(this IMeta meta, string key = null)
        {
            return meta.GetData(key, null);
        }

        #nullable disable
        /// <exception cref="ArgumentNullException"/>
        private static IEnumerable<KeyValuePair<string, MetaValue>> GetData(this IMeta meta, string key, string prefix)
        {
            if (meta == null)
                throw new ArgumentNullException(nameof(meta));

            if (key != null)
                meta = meta.GetScope(key);

            foreach (var child in meta.GetChildren())
            {
                key = prefix == null ? child.Key : MetaPath.Combine(prefix, child.Key);
                if (child.Value.HasValue)
                    yield return new KeyValuePair<string, MetaValue>(key, child.Value.Value);

                foreach (var i in GetData(meta, child.Key, key))
                    yield return i;
            }
        }
        #nullable restore
    }

    /// <summary>
    /// Also an IMeta, so a scope can be narrowed further with GetScope or walked with GetChildren.
    /// </summary>
    interface IMetaScope : IMeta
    {
        string Key { get; }

        string Path { get; }

        MetaValue? Value { get; }
    }
}
