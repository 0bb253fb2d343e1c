/*
 * Converts metadata objects to and from Newtonsoft JSON, both as a JsonConverter and as a
 * standalone text serializer. Writing builds a JObject from the meta's scopes, as nested objects
 * and arrays or as a flat key map, depending on Format. Reading loads a JObject, walks it
 * recursively into a flat dictionary keyed by combined member paths, and passes that dictionary
 * with any existing value's data to the subclass. Subclasses supply the conversions between single
 * values and tokens and the final construction of the meta.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CyroRex.Metadata.Serialization.Json
{
    public abstract class MetaJsonConverter<TMeta, TValue> : JsonConverter<TMeta>, ISerializer<TMeta>, IDisposable
        where TMeta : class, IReadOnlyMeta<TValue>
        where TValue : struct, IMetaValue
    {
        private bool disposed;

        [Obsolete("Use constructor with parameter instead.")]
        protected MetaJsonConverter()
        {
        }

        /// <summary>
        /// Format decides in Populate whether output is nested or flat; values outside the two
        /// handled cases make writing throw NotSupportedException.
        /// </summary>
        protected MetaJsonConverter(MetaJsonConverterFormat format)
        {
            Format = format;
        }

        protected MetaJsonConverterFormat Format{ get; }

        public void Serialize(TextWriter writer, TMeta meta)
        {
            Serialize(writer, (IReadOnlyMeta<TValue>)meta);
        }

        public void Serialize(TextWriter writer, IReadOnlyMeta<TValue> meta)
        {
            // Disposing the JsonTextWriter also closes the given TextWriter under Newtonsoft's
            // default CloseOutput setting.
            using(var jsonWriter = new JsonTextWriter(writer))
            {
                if (meta != null)
                {
                    var o = new JObject();

                    Populate(o, meta);

                    o.WriteTo(jsonWriter);
                }
                else
                {
                    jsonWriter.WriteNull();
                }
            }
        }

        private void Populate(JObject o, IReadOnlyMeta<TValue> meta)
        {
            var format = Format;

            switch (format)
            {
                // Nested form: each top-level child scope becomes a property, and CreateJToken
                // recurses into its children.
                case MetaJsonConverterFormat.Default:
                    foreach(var scope in meta.GetChildren())
                    {
                        o[scope.Key] = CreateJToken(scope);
                    }
                    break;

                // Flat form: each data entry is written as a single property named by its full
                // key, with no nesting.
                case MetaJsonConverterFormat.Flatten:
                    foreach (var data in meta.GetData().ToArray())
                    {
                        o[data.Key] = CreateJToken(data.Value); 
                    }
                    break;

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// A scope with its own value becomes a leaf token, even if it also has children. Otherwise
        /// it becomes a JArray when its child keys look like array indexes, and a JObject in every
        /// other case.
        /// </summary>
        private JToken CreateJToken(IReadOnlyMetaScope<TValue> scope)
        {
            if (scope.Value != null)
            {
                return CreateJToken(scope.Value.Value);
            }
            else if (IsArrayScope(scope, out var value))
            {
                var jToken = new JArray();

                foreach (var item in value)
                {
                    jToken.Add(CreateJToken(item));
                }

                return jToken;
            }
            else
            {
                var jToken = new JObject();

                foreach (var child in scope.GetChildren())
                {
                    jToken[child.Key] = CreateJToken(child);
                }

                return jToken;
            }
        }

        /// <summary>
        /// Collects children whose keys all parse as indexes and returns them sorted by index.
        /// Example: keys "2", "0", "1" give the children ordered 0, 1, 2. A key such as "a" or "-1"
        /// stops the scan and returns false. Index sets that fail IsConsecutive also return false.
        /// </summary>
        private static bool IsArrayScope(IReadOnlyMetaScope<TValue> scope,
            [NotNullWhen(true)] out IEnumerable<IReadOnlyMetaScope<TValue>>? value)
        {
            var indexedChildren = new List<KeyValuePair<int, IReadOnlyMetaScope<TValue>>>();

            // This starts false, so a scope with no children is not treated as an array and
            // becomes an empty JObject.
            bool isValidArrayIndexKey = false;

            foreach (var child in scope.GetChildren())
            {
                isValidArrayIndexKey = IsArrayIndex(child.Key, out var index);

                if(!isValidArrayIndexKey)
                {
                    break;
                }

                indexedChildren.Add(new KeyValuePair<int, IReadOnlyMetaScope<TValue>>(index, child));
            }

            var ordered = indexedChildren.OrderBy(i => i.Key);

            if (!isValidArrayIndexKey || !ordered.Select(i => i.Key).IsConsecutive())
            {
                value = null;
                return false;
            }

            value = ordered.Select(i => i.Value);
            return true;
        }

        private static bool IsArrayIndex(string key, out int index)
        {
            // NumberStyles.None accepts digits only, with no sign, whitespace or separators, so
            // "-1" and " 1" are rejected, while "01" parses as 1.
            return int.TryParse(key, NumberStyles.None, CultureInfo.InvariantCulture, out index);
        }

        public TMeta Deserialize(TextReader reader)
        {
            using(var jsonReader = new JsonTextReader(reader))
            {
                return Deserialize(jsonReader, default);
            }
        }

        public TMeta Deserialize(JsonReader reader, TMeta? existingValue = null)
        {
            // The reader's settings are changed only for this call and restored in the finally
            // block, even when loading throws.
            var originalDateParseHandling = reader.DateParseHandling;
            var originalCulture = reader.Culture;

            // Without this, Newtonsoft would turn date-like strings into DateTime tokens before
            // CreateMetaValue sees them.
            reader.DateParseHandling = DateParseHandling.None;
            reader.Culture = CultureInfo.InvariantCulture;

            try
            {
                // A fresh reader has not been advanced yet; a reader passed in from ReadJson is
                // already positioned on its token.
                if (reader.TokenType == JsonToken.None)
                    reader.Read();

                if (reader.TokenType == JsonToken.Null)
                {
                    TMeta? meta = null;
                    return meta;
                }
                else
                {
                    // JObject.Load requires the current token to start an object, so a top-level
                    // array or scalar fails here.
                    var jo = JObject.Load(reader);

                    return CreateMeta(jo, existingValue);
                }
            }
            finally
            {
                reader.DateParseHandling = originalDateParseHandling;
                reader.Culture = originalCulture;
            }
        }

        /// <summary>
        /// Flattens the JSON, then snapshots the existing value's data as a read-only dictionary,
        /// using the shared empty dictionary when there is none, so the subclass always receives
        /// non-null existing data.
        /// </summary>
        private TMeta CreateMeta(JObject o, TMeta? existingValue = null)
        {
            var data = Serialize(o, string.Empty);

            var topdata = (existingValue as IReadOnlyMeta<TValue>)?
                .ToDictionary();

            var existingData = topdata != null ?
                new ReadOnlyDictionary<string, TValue>(topdata) :
                EmptyStringTValueReadOnlyDictionary;

            return CreateMeta(data, existingData);
        }

        private Dictionary<string, TValue> Serialize(JToken token, string path)
        {
            // Keys use the library's meta key comparer, so paths it treats as equal share one
            // entry.
            var result = new Dictionary<string, TValue>(Constants.DefaultMetaKeyComparer);

            Serialize(token, path, result);

            return result;
        }

        /// <summary>
        /// Depth-first walk that builds a path for each leaf and stores it. Example:
        /// {"a":{"b":[5]}} stores one entry under the path built from GetPath("a", "b") and then
        /// index "0".
        /// </summary>
        private void Serialize(JToken token, string path, IDictionary<string, TValue> result)
        {
            if (token.Type == JTokenType.Object)
            {
                foreach (var item in (JObject)token)
                {
                    if (item.Value != null)
                    {
                        var currentPath = GetPath(path, item.Key);

                        Serialize(item.Value, currentPath, result);
                    }
                }
            }
            else if (token.Type == JTokenType.Array)
            {
                var jArray = (JArray)token;

                for (var index = 0; index < jArray.Count; index++)
                {
                    var item = jArray[index];

                    // Array positions become path segments, so arrays flatten to index keys that
                    // IsArrayScope can turn back into arrays on write.
                    var currentPath = GetPath(path, index.ToString());

                    Serialize(item, currentPath, result);
                }
            }
            else
            {
                // A bare scalar at the top level has no path to store under, so it is rejected.
                if (string.IsNullOrEmpty(path))
                {
                    throw new ArgumentException("Value can not be null or empty.", nameof(path));
                }

                var metaValue = CreateMetaValue(token);

                // Tokens that the subclass maps to null are dropped rather than stored.
                if (metaValue != null)
                {
                    // The indexer overwrites, so a later token with an equal path replaces an
                    // earlier one.
                    result[path] = metaValue.Value;
                }
            }
        }

        private static string GetPath(string prefix, string key)
        {
            // Combining is skipped for the empty root prefix, so top-level keys stay bare.
            if(!string.IsNullOrEmpty(prefix))
            {
                return MetaPath.Combine(prefix, key);
            }
            else
            {
                return key;
            }
        }

        protected abstract TValue? CreateMetaValue(JToken value);

        protected abstract JToken CreateJToken(TValue? value);

        protected abstract TMeta CreateMeta(Dictionary<string, TValue> data, ReadOnlyDictionary<string, TValue> existingData);

        /// <summary>
        /// This only records disposal; the class holds nothing else to release.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            GC.SuppressFinalize(this);
        }

        public override TMeta ReadJson(JsonReader reader, Type objectType, TMeta? existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // A JSON null returns null at once, without going through Deserialize.
            if (reader.TokenType == JsonToken.Null)
            {
                TMeta? v = default;
                return v;
            }

            return Deserialize(reader, existingValue);
        }

        public override void WriteJson(JsonWriter writer, TMeta? value, JsonSerializer serializer)
        {
            // A null value is written before the serializer is checked, so a null serializer is
            // accepted in that case.
            if(value == null)
            {
                writer.WriteNull();
                return;
            }

            if (serializer is null)
            {
                throw new ArgumentNullException(nameof(serializer));
            }

            var o = new JObject();

            Populate(o, value);

            // Passing the serializer's converters lets them format tokens inside the built object.
            o.WriteTo(writer, serializer.Converters.ToArray());
        }

        [return: NotNullIfNotNull("value")]
        TMeta? ISerializer<TMeta>.Deserialize(TextReader reader) => Deserialize(reader);

        /// <summary>
        /// Shared empty snapshot used by CreateMeta when no existing value is given; a
        /// ReadOnlyDictionary wrapper cannot be modified by the subclass.
        /// </summary>
        private static readonly ReadOnlyDictionary<string, TValue> EmptyStringTValueReadOnlyDictionary = new ReadOnlyDictionary<string, TValue>(new Dictionary<string, TValue>());
    }
}
