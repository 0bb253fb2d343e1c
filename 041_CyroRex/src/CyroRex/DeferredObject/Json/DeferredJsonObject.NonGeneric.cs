/*
 * Keeps a JSON token tree together with the Newtonsoft serializer that produced it, so turning it
 * into a concrete type can wait until a caller asks through ToObject or Populate. The factory
 * methods build instances from JSON text or from live objects. The internal constructor
 * deep-clones the root it is given. The JSON text is built once, through the shared converter, on
 * the first ToJson call and then cached. Equality and hashing compare the root tokens by structure
 * and the path ordinally, and ignore the serializer; As rewraps the same data in the generic
 * subclass.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using CommunityToolkit.Diagnostics;

namespace CyroRex.DeferredObject.Json
{
    public class DeferredJsonObject : IDeferredObject, IEquatable<DeferredJsonObject>
    {
        /// <summary>
        /// One static comparer serves every instance; it compares and hashes tokens by their
        /// content, not by reference.
        /// </summary>
        private static readonly JTokenEqualityComparer JTokenEqualityComparer = new();

        /// <summary>
        /// Holds the cached text of ToJson. The factory reads Serializer, Root and Path, but only
        /// on first access, after construction has set them.
        /// </summary>
        private readonly Lazy <string> _lazyJson;

        /// <summary>
        /// Copy constructor: it shares the source's Root instance without cloning it, and it starts
        /// its own empty cache instead of reusing the source's text.
        /// </summary>
        public DeferredJsonObject(DeferredJsonObject deferred)
        {
            Guard.IsNotNull(deferred, nameof(deferred));
            _lazyJson = new Lazy<string>(Serialize);

            Serializer = deferred.Serializer;
            Root = deferred.Root;
            Path = deferred.Path;
        }

        public DeferredJsonObject(JsonSerializer serializer, JToken root)
            : this(serializer, root, path: null)
        {
        }

        internal DeferredJsonObject(JsonSerializer serializer, JToken root, string? path)
        {
            Guard.IsNotNull(serializer, nameof(serializer));
            Guard.IsNotNull(root, nameof(root));
            _lazyJson = new Lazy<string>(Serialize);

            Serializer = serializer;
            // Cloning keeps later changes to the caller's token from altering this object's
            // content or its hash.
            Root = root.DeepClone();
            Path = path;
        }

        protected JsonSerializer Serializer { get; }

        protected internal JToken Root { get; }

        protected string? Path { get; }

        public virtual object? ToObject(Type targetType)
        {
            return Root.ToObject(targetType, Serializer);
        }

        public virtual T? ToObject<T>()
        {
            return Root.ToObject<T>(Serializer);
        }

        /// <summary>
        /// Fills the existing members of obj from a reader over Root, using the same serializer
        /// settings as ToObject.
        /// </summary>
        public virtual void Populate([DisallowNull] object obj)
        {
            Guard.IsNotNull(obj, nameof(obj));
            var reader = Root.CreateReader();
            Serializer.Populate(reader, obj);
        }

        /// <summary>
        /// The first call runs Serialize and every later call returns that same string.
        /// </summary>
        public string ToJson()
        {
            return _lazyJson.Value;
        }

        private string Serialize() 
        {
            return Serialize(this, Serializer);
        }

        /// <summary>
        /// Combines the structural hash of Root with the ordinal hash of Path and leaves out
        /// Serializer, so it agrees with Equals.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = new HashCode();
            hashCode.Add(JTokenEqualityComparer.GetHashCode(Root));
            hashCode.Add(Path, StringComparer.Ordinal);
            return hashCode.ToHashCode();
        }

        public override bool Equals(object? obj)
        {
            return Equals(obj as DeferredJsonObject);
        }

        public bool Equals(IDeferredObject? other)
        {
            return Equals(other as DeferredJsonObject);
        }

        public bool Equals(DeferredJsonObject? other)
        {
            return Equals(left: this, right: other);
        }

        /// <summary>
        /// For example, two instances whose roots are both {"a":1} and whose paths are both null
        /// are equal even when their serializers differ, because Serializer is never compared.
        /// </summary>
        public static bool Equals(DeferredJsonObject? left, DeferredJsonObject? right)
        {
            if (ReferenceEquals(left, right))
            {
                return true;
            }

            if (left is null || right is null)
            {
                return false;
            }

            return JTokenEqualityComparer.Equals(left.Root, right.Root)
                && StringComparer.Ordinal.Equals(left.Path, right.Path);
        }

        /// <summary>
        /// The copy keeps this instance's serializer and path but gets its own token tree.
        /// </summary>
        public DeferredJsonObject DeepClone()
        {
            return new DeferredJsonObject(Serializer, Root.DeepClone(), Path);
        }

        public override string ToString()
        {
            return ToJson();
        }

        /// <summary>
        /// A null json returns null. Other text is parsed through the same shared converter that
        /// Serialize writes with.
        /// </summary>
        internal static DeferredJsonObject? FromJson(string? json, JsonSerializer serializer)
        {
            if (json is null)
            {
                return null;
            }

            var converter = DeferredJsonObjectJsonConverter.Default;
            using var stringReader = new StringReader(json);
            using var jsonReader = new JsonTextReader(stringReader);
            return (DeferredJsonObject?)converter.ReadJson(jsonReader, typeof(DeferredJsonObject), existingValue: null, serializer);
        }

        internal static DeferredJsonObject? FromJson(string? json, Type targetType, JsonSerializer serializer)
        {
            // A null result stays null; otherwise the parsed object is rewrapped as the generic
            // type for targetType.
            return FromJson(json, serializer)?.As(targetType);
        }

        internal static DeferredJsonObject<TTarget>? FromJson<TTarget>(string? json, JsonSerializer serializer)
        {
            var deferred = FromJson(json, serializer);
            // Wraps the parsed instance through the generic copy constructor.
            return deferred is null ? null : new DeferredJsonObject<TTarget>(deferred);
        }

        [return: NotNullIfNotNull(nameof(obj))]
        internal static DeferredJsonObject? FromObject(object? obj, JsonSerializer serializer)
        {
            if (obj is null)
            {
                return null;
            }
            // The serializer's settings decide the shape of the token tree. The new instance
            // always has a null path.
            var jsonObj = JToken.FromObject(obj, serializer);
            return new DeferredJsonObject(serializer, jsonObj, path: null);
        }

        [return: NotNullIfNotNull(nameof(obj))]
        internal static DeferredJsonObject? FromObject(object? obj, Type targetType, JsonSerializer serializer)
        {
            return FromObject(obj, serializer)?.As(targetType);
        }

        [return: NotNullIfNotNull(nameof(obj))]
        internal static DeferredJsonObject<TTarget>? From<TTarget>(TTarget? obj, JsonSerializer serializer)
        {
            if (obj is null)
            {
                return null;
            }
            var jsonObj = JToken.FromObject(obj, serializer);
            return new DeferredJsonObject<TTarget>(serializer, jsonObj, path: null);
        }

        public DeferredJsonObject<TTarget> As<TTarget>()
        {
            return new DeferredJsonObject<TTarget>(Serializer, Root, Path);
        }

        public DeferredJsonObject As(Type genericType)
        {
            Guard.IsNotNull(genericType, nameof(genericType));
            // Builds the closed generic type at runtime and passes this instance to its
            // constructor. For example, As(typeof(int)) returns a DeferredJsonObject<int>.
            return (DeferredJsonObject)Activator.CreateInstance(typeof(DeferredJsonObject<>).MakeGenericType(genericType), new object[] { this })!;
        }

        /// <summary>
        /// The converter writes into the StringWriter, and its text is read only after WriteJson
        /// returns.
        /// </summary>
        private static string Serialize(DeferredJsonObject lazyObject, JsonSerializer serializer)
        {
            using var stringWriter = new StringWriter();
            using var jsonWriter = new JsonTextWriter(stringWriter);
            DeferredJsonObjectJsonConverter.Default.WriteJson(jsonWriter, lazyObject, serializer);
            return stringWriter.ToString();
        }

        #region Explicit Implementation

        /// <summary>
        /// These explicit interface members forward to the public methods, which return the
        /// concrete types.
        /// </summary>
        IDeferredObject IDeferredObject.DeepClone()
        {
            return DeepClone();
        }

        IDeferredObject<TTarget> IDeferredObject.As<TTarget>()
        {
            return As<TTarget>();
        }

        IDeferredObject IDeferredObject.As(Type targetType)
        {
            return As(targetType);
        }
        #endregion
    }
}
