/*
 * A Newtonsoft.Json converter for strict subclasses of ProblemDetails and
 * ValidationProblemDetails. When reading, JSON members that match no known property go into the
 * Extensions dictionary. When writing, Extensions entries are flattened into the top-level object.
 * Both directions pass the object itself to the serializer's contract-based handling through
 * IgnoreConverter. IgnoreConverter installs a filter that makes CanConvert refuse these types for
 * the length of the call. The filter belongs to the instance and is guarded by one lock, so
 * CanConvert calls from other threads wait while a filtered call runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Mvc;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace CyroRex.AspNetCore.Mvc.ProblemDetails.NewtonsoftJson
{
    public sealed class ProblemDetailsConverter : JsonConverter
    {
        #region Fields

        /// <summary>
        /// Shared instance, so its filter and lock are shared by every serializer it is registered
        /// with.
        /// </summary>
        public static readonly ProblemDetailsConverter Instance = new ProblemDetailsConverter();

        private static readonly Type ProblemDetailsType = typeof(Microsoft.AspNetCore.Mvc.ProblemDetails);
        private static readonly Type ValidationProblemDetailsType = typeof(ValidationProblemDetails);
        private static readonly Microsoft.AspNetCore.Mvc.NewtonsoftJson.ProblemDetailsConverter DefaultProblemDetailsConverter = new Microsoft.AspNetCore.Mvc.NewtonsoftJson.ProblemDetailsConverter();
        private static readonly Microsoft.AspNetCore.Mvc.NewtonsoftJson.ValidationProblemDetailsConverter DefaultValidationProblemDetailsConverter = new Microsoft.AspNetCore.Mvc.NewtonsoftJson.ValidationProblemDetailsConverter();

        /// <summary>
        /// Standard member names that always stay ordinary properties and never become extensions;
        /// the validation list adds errors.
        /// </summary>
        private static readonly IReadOnlyCollection<string> ProblemDetailsProperties = new[]
        {
            "type", "title", "status", "detail", "instance"
        };

        private static readonly IReadOnlyCollection<string> ValidationProblemDetailsProperties = new[]
        {
            "type", "title", "status", "detail", "instance", "errors"
        };

        private readonly object _canConvertFilterSyncRoot = new object();

        /// <summary>
        /// Non-null only while IgnoreConverter runs, and it then accepts only this converter's own
        /// class.
        /// </summary>
        private Func<Type, bool>? _canConvertFilter;

        #endregion

        #region Methods

        public override bool CanConvert(Type objectType)
        {
            // Monitor locks are reentrant, so CanConvert called from inside IgnoreConverter on the
            // same thread does not deadlock.
            lock (_canConvertFilterSyncRoot)
            {
                if (_canConvertFilter != null)
                {
                    if (_canConvertFilter?.Invoke(objectType) != true)
                    {
                        return false;
                    }
                }

                // The exact ValidationProblemDetails type is refused here, and Extends refuses the
                // exact ProblemDetails type; a class deriving from either returns true.
                if (objectType.IsAssignableTo(ValidationProblemDetailsType))
                {
                    return objectType != ValidationProblemDetailsType;
                }

                return Extends(objectType, ProblemDetailsType);
            }
        }

        public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }

            IReadOnlyCollection<string> supportedProperties;
            // Validation types are checked first because they also derive from ProblemDetails.
            if (objectType.IsAssignableTo(ValidationProblemDetailsType))
            {
                supportedProperties = ValidationProblemDetailsProperties;
            }
            else if (objectType.IsAssignableTo(ProblemDetailsType))
            {
                supportedProperties = ProblemDetailsProperties;
            }
            else
            {
                throw new NotSupportedException();
            }

            var jObject = JObject.Load(reader);
            var keys = GetKeys(jObject);
            // Names come from the contract resolver, so a subclass property such as traceId is
            // bound normally rather than treated as an extension.
            var contract = (JsonObjectContract)serializer.ContractResolver.ResolveContract(objectType);
            var objectKeys = contract.Properties.Select(i => i.PropertyName).ToArray();

            // Comparison is ordinal; with input {"title":"Bad","code":7} on a subclass without a
            // code property, only code is moved out.
            var notSupportedKeys = keys.Except(objectKeys, StringComparer.Ordinal)
                                       .Except(supportedProperties, StringComparer.Ordinal)
                                       .ToArray();

            var extraPropertiesJObject = new JObject();
            foreach (var notSupportedKey in notSupportedKeys)
            {
                extraPropertiesJObject[notSupportedKey] = jObject[notSupportedKey];
                // Removing the key keeps the extra member away from the typed deserialization.
                jObject.Remove(notSupportedKey);
            }

            // Runs with this converter disabled, so default contract handling builds the object
            // instead of recursing into ReadJson.
            var problemDetails = IgnoreConverter<Microsoft.AspNetCore.Mvc.ProblemDetails?>(() => (Microsoft.AspNetCore.Mvc.ProblemDetails?)jObject.ToObject(objectType, serializer));

            if (problemDetails != null)
            {
                var extraProperties = IgnoreConverter(() => extraPropertiesJObject.ToObject<Dictionary<string, object>>(serializer));

                if (extraProperties != null)
                {
                    foreach (var (key, value) in extraProperties)
                    {
                        // Indexer assignment overwrites any entry already stored under the same
                        // key.
                        problemDetails.Extensions[key] = value;
                    }
                }
            }

            return problemDetails;
        }

        public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            // Runs with this converter disabled to get the default member layout, including the
            // extensions dictionary.
            var jObject = IgnoreConverter(() => JObject.FromObject(value, serializer));

            // Each extension is lifted to the top level and replaces a member of the same name, so
            // Extensions {traceId: t1} yields traceId beside title.
            if (jObject.TryGetValue("extensions", out var extensions)
                && extensions is JObject extensionsJObject)
            {
                jObject.Remove("extensions");

                foreach (var prop in extensionsJObject)
                {
                    jObject[prop.Key] = prop.Value;
                }
            }

            writer.WriteStartObject();

            foreach (var prop in jObject)
            {
                writer.WritePropertyName(prop.Key);
                // Each value is serialized to text again and written raw, so the serializer's
                // settings apply to it.
                var propSer = Serialize(prop.Value, serializer);
                writer.WriteRawValue(propSer);
            }

            writer.WriteEndObject();
        }

        internal static bool Extends(Type type, Type baseType)
        {
            // Strict subtype test: true for a derived class, false for the base type itself.
            return type.IsAssignableTo(baseType) && type != baseType;
        }

        /// <summary>
        /// Copies the property names, in document order, into an array.
        /// </summary>
        private static IReadOnlyCollection<string> GetKeys(JObject o) => ((IDictionary<string, JToken?>)o).Keys.ToArray();

        private T IgnoreConverter<T>(Func<T> func)
        {
            lock (_canConvertFilterSyncRoot)
            {
                try
                {
                    // GetType() is this converter class, which is not a problem details type, so
                    // those types are all refused while func runs.
                    _canConvertFilter = (Type t) => t == GetType();
                    return func();
                }
                finally
                {
                    // Cleared in finally so an exception thrown by func does not leave the
                    // converter disabled.
                    _canConvertFilter = null;
                }
            }
        }

        private static string Serialize(object? value, JsonSerializer serializer)
        {
            // Writes the value through the given serializer into a string for WriteRawValue.
            using var sw = new StringWriter();
            using (var jw = new JsonTextWriter(sw))
            {
                serializer.Serialize(jw, value);
                return sw.ToString();
            }
        }

        #endregion
    }
}
