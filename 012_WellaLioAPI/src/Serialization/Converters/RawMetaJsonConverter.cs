/*
 * Converts RawMeta to and from JSON with Newtonsoft.Json. Reading accepts null or an object of
 * objects whose values are strings or null. It collects this into a two-level dictionary and
 * flattens it into RawMeta keys joined with MetaPath.KeyDelimiter. Writing walks the RawMeta
 * scopes recursively, emitting an object for each scope with children and the value, or null, for
 * each leaf.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using CyroRex.Metadata;
using MetaPath = CyroRex.Metadata.MetaPath;

namespace WellaLio.API.Serialization.Converters
{
    internal class RawMetaJsonConverter : Newtonsoft.Json.JsonConverter<RawMeta>
    {
        public override RawMeta ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, [AllowNull] RawMeta existingValue, bool hasExistingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            // A JSON null returns null without moving the reader.
            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
            {
                // handle null
                return null;
            }

            // Example: {"a":{"b":"x"},"c":null} becomes a key made of a and b joined by the key
            // delimiter, mapped to x, plus the key c mapped to null.
            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
            {
                // deserialize to dictionary
                var initialDictionary = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>>();

                // Each Read moves one token forward. This one steps past StartObject, and the loop
                // stops on the matching EndObject, leaving the reader on that EndObject as a
                // Newtonsoft converter is expected to.
                reader.Read();
                while (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject)
                {
                    if (reader.TokenType != Newtonsoft.Json.JsonToken.PropertyName)
                        throw new JsonDictionarySerializationException("Expecting property name.", reader.Path);

                    var key = (string)reader.Value;

                    reader.Read();
                    // ReadDictionary leaves the reader on the inner EndObject or on the null
                    // token, so the Read below moves to the next property name or to the outer
                    // EndObject.
                    var value = ReadDictionary(reader);

                    // Dictionary.Add throws ArgumentException when the JSON repeats a property
                    // name.
                    initialDictionary.Add(key, value);

                    reader.Read();
                }

                var rawMeta = CreateRawMeta(initialDictionary);

                return rawMeta;
            }

            throw new JsonDictionarySerializationException("Expecting start object or null.", reader.Path);
        }

        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, [AllowNull] RawMeta value, Newtonsoft.Json.JsonSerializer serializer)
        {
            if (writer is null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            // A null RawMeta is written as a JSON null rather than as an empty object.
            if (value is null)
            {
                // write null
                writer.WriteNull();

                return;
            }

            var children = value.GetChildren();

            writer.WriteStartObject();

            foreach (var child in children)
            {
                var propertyName = child.Key;
                // Children with a null key are skipped entirely.
                if (propertyName is not null)
                {
                    writer.WritePropertyName(propertyName);

                    WriteJson(writer, child, serializer);
                }
            }

            writer.WriteEndObject();
        }

        /// <summary>
        /// A scope with children becomes a nested object; a leaf writes its value, or null when the
        /// scope has no value.
        /// </summary>
        private void WriteJson(Newtonsoft.Json.JsonWriter writer, IRawMetaScope scope, Newtonsoft.Json.JsonSerializer serializer)
        {
            var children = scope.GetChildren();

            if (children.Any())
            {
                writer.WriteStartObject();

                foreach (var child in children)
                {
                    var propertyName = child.Key;
                    if (propertyName is not null)
                    {
                        writer.WritePropertyName(propertyName);

                        WriteJson(writer, child, serializer);
                    }
                }

                writer.WriteEndObject();
            }
            else
            {
                var value = scope.Value?.Value;

                if (value is null)
                    writer.WriteNull();
                else
                    writer.WriteValue(value);
            }
        }

        [return: NotNullIfNotNull("data")]
        private static RawMeta CreateRawMeta(System.Collections.Generic.Dictionary<string, System.Collections.Generic.Dictionary<string, string>> data)
        {
            if (data is null)
                return null;

            var initialDictionary = new System.Collections.Generic.Dictionary<string, string>();

            foreach (var level1 in data)
            {
                // A null inner dictionary becomes a single key with a null value, while an empty
                // inner object adds no key at all.
                if (level1.Value is not null)
                {
                    foreach (var level2 in level1.Value)
                    {
                        var prop = level1.Key + MetaPath.KeyDelimiter + level2.Key;
                        initialDictionary.Add(prop, level2.Value);
                    }
                }
                else
                {
                    initialDictionary.Add(level1.Key, null);
                }
            }

            var rawMeta = new RawMeta(initialDictionary);
            return rawMeta;
        }

        /// <summary>
        /// Expects the reader on the value token of an outer property. It returns null for a JSON
        /// null; otherwise it reads an object whose values are strings or nulls, and throws on
        /// numbers, booleans, arrays or nested objects.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, string> ReadDictionary(Newtonsoft.Json.JsonReader reader)
        {
            if (reader.TokenType == Newtonsoft.Json.JsonToken.Null)
            {
                // handle null
                return null;
            }

            if (reader.TokenType == Newtonsoft.Json.JsonToken.StartObject)
            {
                // deserialize to dictionary
                var initialDictionary = new System.Collections.Generic.Dictionary<string, string>();

                reader.Read();
                while (reader.TokenType != Newtonsoft.Json.JsonToken.EndObject)
                {
                    if (reader.TokenType != Newtonsoft.Json.JsonToken.PropertyName)
                        throw new JsonDictionarySerializationException("Expecting property name.", reader.Path);

                    var key = (string)reader.Value;

                    reader.Read();
                    if (reader.TokenType != Newtonsoft.Json.JsonToken.String && reader.TokenType != Newtonsoft.Json.JsonToken.Null)
                        throw new JsonDictionarySerializationException("Expecting string or null value.", reader.Path);

                    // A Null token has a null Value, so the key is stored with a null value.
                    var value = (string)reader.Value;
                    initialDictionary.Add(key, value);

                    reader.Read();
                }

                return initialDictionary;
            }
            else
            {
                throw new JsonDictionarySerializationException("Expecting start object or null.", reader.Path);
            }
        }
    }
}
