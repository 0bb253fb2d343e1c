/*
 * Converts Meta objects to and from JSON, both through a TextWriter/TextReader API and as a
 * Newtonsoft JsonConverter. Writing turns each key/value pair from the meta's data into one
 * property of a flat JSON object, mapping each value type to a JSON primitive. Reading loads a
 * JSON object and flattens it recursively: object keys and array indices along the way are joined
 * into one path with MetaPath.Combine, and each leaf becomes a MetaValue stored under that path.
 * Populate is shared by both write routes, and CreateMeta by both read routes.
 */
using System;
using CyroRex.Metadata;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace CyroRex.Configuration.Serializers.Json
{
    public class MetaJsonSerializer : JsonConverter<Meta>, IMetaSerializer
    {
        #region Fields

        private bool disposed = false;

        #endregion

        #region IMetaSerializer

        public void Serialize(TextWriter writer, IMeta meta)
        {
            // Disposing the JSON writer also closes the passed TextWriter, because its CloseOutput
            // setting is left at the default.
            using (JsonTextWriter jsonWriter = new(writer))
            {
                if (meta != null)
                {
                    JObject o = new();

                    Populate(o, meta);

                    o.WriteTo(jsonWriter);
                }
                else
                {
                    jsonWriter.WriteNull();
                }
            }
        }

        private void Populate(JObject o, IMeta meta)
        {
            // The data is copied to an array before the loop, and each key is assigned with the
            // indexer, so a repeated key keeps the value written last.
            foreach (var item in meta.GetData().ToArray())
            {
                o[item.Key] = CreateJToken(item.Value);
            }
        }

        /// <summary>
        /// A missing value and a Null-typed value both become JSON null, and any type not listed
        /// here throws NotImplementedException.
        /// </summary>
        private JToken CreateJToken(MetaValue? value)
        {
            if (value.HasValue == false)
                return JValue.CreateNull();

            switch (value.Value.Type)
            {
                case MetaValueType.Null:
                    return JValue.CreateNull();
                case MetaValueType.Boolean:
                    return new JValue(value.Value.ToBoolean());
                case MetaValueType.Integer:
                    return new JValue(value.Value.ToInt64());
                case MetaValueType.Decimal:
                    return new JValue(value.Value.ToDecimal());
                case MetaValueType.String:
                    return JValue.CreateString(value.Value.ToString());
                default:
                    throw new NotImplementedException();
            }
        }

        public Meta Deserialize(TextReader reader)
        {
            // DateParseHandling.None keeps date-like text as String tokens, which CreateMetaValue
            // accepts. Date tokens would fall to its default case and throw.
            using (JsonTextReader jsonReader = new(reader) { DateParseHandling = DateParseHandling.None })
            {
                // Move to the first token
                if (jsonReader.Read() == false)
                    throw new JsonSerializationException("No more data to read.");

                // A literal top-level null yields a null Meta. Any other non-object token, such as
                // an array, makes JObject.Load throw.
                if (jsonReader.TokenType == JsonToken.Null)
                    return null;

                JObject jObject = JObject.Load(jsonReader);

                return CreateMeta(jObject);
            }
        }

        /// <summary>
        /// Guid and Uri tokens are kept as their string forms, Undefined becomes Null, and floats
        /// are read as decimal. This method is virtual, so subclasses can change or extend the
        /// mapping.
        /// </summary>
        protected virtual MetaValue CreateMetaValue(JToken value)
        {
            if (value == null)
                return MetaValue.Null;

            switch (value.Type)
            {
                case JTokenType.Null:
                    return MetaValue.Null;
                case JTokenType.Boolean:
                    return new MetaValue(value.ToObject<Boolean>());
                case JTokenType.Integer:
                    return new MetaValue(value.ToObject<Int64>());
                case JTokenType.Float:
                    return new MetaValue(value.ToObject<Decimal>());
                case JTokenType.String:
                case JTokenType.Raw:
                    {
                        String result = value.ToObject<String>();

                        if (result == null)
                            return MetaValue.Null;
                        
                        return new MetaValue(result);
                    }
                case JTokenType.Undefined:
                    return MetaValue.Null;
                case JTokenType.Guid:
                    {
                        Guid result = value.ToObject<Guid>();

                        return new MetaValue(result.ToString());
                    }
                case JTokenType.Uri:
                    {
                        Uri result = value.ToObject<Uri>();

                        return new MetaValue(result.OriginalString);
                    }
                default:
                    throw new NotSupportedException(String.Format("JTokenType '{0}' is not supported.", value.Type));
            }
        }

        private Meta CreateMeta(JObject o)
        {
            if (o == null)
                throw new ArgumentNullException(nameof(o));

            // The empty root path leaves top-level keys unprefixed.
            return new Meta(CreateMetaDictionary(o, String.Empty));
        }

        #endregion

        #region Private methods

        /// <summary>
        /// For example, {"a":{"b":1},"c":[true,"x"]} gives the entries MetaPath.Combine("a","b")→1,
        /// MetaPath.Combine("c","0")→true and MetaPath.Combine("c","1")→"x". Empty objects and
        /// arrays add no entries.
        /// </summary>
        private IDictionary<String, MetaValue> CreateMetaDictionary(JToken token, String path)
        {
            Dictionary<string, MetaValue> result = new();

            if (token.Type == JTokenType.Object)
            {
                var o = (JObject)token;

                foreach (KeyValuePair<String, JToken> item in o)
                {
                    if (item.Value == null)
                        continue;

                    String itemPath = GetPath(path, item.Key);

                    IDictionary<String, MetaValue> childValue = CreateMetaDictionary(item.Value, itemPath);

                    result.AddRange(childValue);
                }
            }
            else if (token.Type == JTokenType.Array)
            {
                JArray array = (JArray)token;

                for (Int32 i = 0; i < array.Count; i++)
                {
                    JToken item = array[i];

                    String itemPath = GetPath(path, i.ToString());

                    IDictionary<String, MetaValue> childValue = CreateMetaDictionary(item, itemPath);

                    result.AddRange(childValue);
                }
            }
            else
            {
                // A primitive stored under an empty property name at the top level reaches this
                // point with an empty path and throws.
                if (String.IsNullOrEmpty(path))
                    throw new ArgumentException($"Value can not be null or empty.", nameof(path));

                MetaValue value = CreateMetaValue(token);

                result.Add(path, value);
            }

            return result;
        }

        private static String GetPath(String prefix, String key)
        {
            // An empty prefix means the key is at the top level, so the key is returned unchanged.
            if (String.IsNullOrEmpty(prefix) == false)
            {
                return MetaPath.Combine(prefix, key);
            }

            return key;
        }

        #endregion

        /// <summary>
        /// Only records that disposal happened, once. The instance holds nothing else to release.
        /// </summary>
        protected virtual void Dispose(Boolean disposing)
        {
            if (!disposed)
            {
                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #region JsonConverter

        public override Meta ReadJson(JsonReader reader, Type objectType, Meta existingValue, Boolean hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;

            // JObject.Load throws if the reader is not positioned on an object.
            var o = JObject.Load(reader);

            if (o == null)
            {
                return null;
            }

            return CreateMeta(o);
        }

        public override void WriteJson(JsonWriter writer, Meta value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();

                return;
            }

            // The serializer is checked only after the null case, so a null Meta can be written
            // without one.
            if (serializer == null)
                throw new ArgumentNullException(nameof(serializer));

            JObject o = new();

            Populate(o, value);

            // The serializer's converters are passed on so they apply while the object is written.
            o.WriteTo(writer, serializer.Converters.ToArray());
        }

        #endregion

        #region ISerializer<IMeta>

        [return: System.Diagnostics.CodeAnalysis.NotNullIfNotNull("value")]
        IMeta ISerializer<IMeta>.Deserialize(TextReader reader)
        {
            return Deserialize(reader);
        }

        #endregion
    }
}
