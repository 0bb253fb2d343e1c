/*
 * Flattens a JSON document into a case-insensitive dictionary of configuration keys and string
 * values. Parse builds a fresh parser, reads the whole stream into a token tree, requires an
 * object at the root, then walks it depth-first through VisitElement and VisitValue. While
 * walking, EnterContext and ExitContext push and pop each property name or array index on a stack,
 * and every leaf is stored under the joined path. For example,
 * {"Hosts":["a","b"],"Log":{"Level":"Info"}} yields "Hosts:0"="a", "Hosts:1"="b" and
 * "Log:Level"="Info".
 */
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace CyroRex.Portos.API.Configuration.Json
{
    class JsonConfigurationFileParser
    {
        #region Fields (3)

        /// <summary>
        /// Keys compare ordinally without case, so "Log:Level" and "log:level" are one key, and the
        /// second one to arrive raises the duplicate-key error.
        /// </summary>
        private readonly IDictionary<string, string> _data = new SortedDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private readonly Stack<string> _context = new Stack<string>();

        /// <summary>
        /// Joined form of the context stack, recomputed on every push and pop so that leaves can
        /// read it directly.
        /// </summary>
        private string _currentPath;

        #endregion

        #region Constructors (1)

        private JsonConfigurationFileParser()
        {
        }
        #endregion

        #region Public Methods (1)

        /// <summary>
        /// Each call gets its own instance, so the stack and the dictionary never carry over
        /// between streams.
        /// </summary>
        public static IDictionary<string, string> Parse(Stream input)
            => new JsonConfigurationFileParser().ParseStream(input);
        #endregion

        #region Private Methods (7)

        private void AddValue(string key, JToken value)
        {
            // Scalars are formatted with the invariant culture, so a float such as 1.5 becomes
            // "1.5" whatever the machine's culture.
            AddValue(key, ((JValue)value).ToString(CultureInfo.InvariantCulture));
        }

        private void AddValue(string key, string value)
        {
            if (_data.ContainsKey(key))
            {
                throw new FormatException("Duplicate key: '" + key + "'.");
            }

            _data[key] = value;
        }

        private void EnterContext(string context)
        {
            _context.Push(context);
            // A stack enumerates its top first, so it is reversed to join the path from root to
            // leaf.
            _currentPath = ConfigurationPath.Combine(_context.Reverse());
        }

        private void ExitContext()
        {
            _context.Pop();
            _currentPath = ConfigurationPath.Combine(_context.Reverse());
        }

        private IDictionary<string, string> ParseStream(Stream input)
        {
            _data.Clear();

            using (var reader = new StreamReader(input))
            {
                var loadSettings = new JsonLoadSettings()
                {
                    CommentHandling = CommentHandling.Ignore
                };

                var jsonContent = reader.ReadToEnd();

                // Date parsing is off, so date-like strings reach the dictionary exactly as
                // written rather than reformatted.
                var jsonReader = new JsonTextReader(new StringReader(jsonContent)) { DateParseHandling = DateParseHandling.None };
                var token = JToken.ReadFrom(jsonReader, loadSettings);
                // Content after the root other than a comment throws in the reader.
                while (jsonReader.Read()) { }
                // Only an object root can produce named keys, so an array or scalar root is
                // rejected.
                if (token.Type != JTokenType.Object)
                {
                    throw new FormatException($"Unsupported JSON token type: '{token.Type}'.");
                }

                VisitElement((JObject)token);
            }

            return _data;
        }

        private void VisitElement(JObject element)
        {
            foreach (var prop in element)
            {
                EnterContext(prop.Key);
                VisitValue(prop.Value);
                ExitContext();
            }
        }

        private void VisitValue(JToken value)
        {
            switch (value.Type)
            {
                case JTokenType.Comment:
                case JTokenType.Undefined:

                    break;

                case JTokenType.Object:

                    VisitElement((JObject)value);
                    break;

                case JTokenType.Array:

                    var index = 0;
                    var array = (JArray)value;
                    foreach (var item in array)
                    {
                        // Each array item gets its zero-based index as a path segment, and an
                        // empty array adds no key at all.
                        EnterContext(index.ToString());
                        VisitValue(item);
                        ExitContext();
                        index++;
                    }
                    break;

                case JTokenType.Null:

                    // A JSON null is kept as a key with a null value rather than dropped.
                    AddValue(_currentPath, value: null);
                    break;

                case JTokenType.Integer:
                case JTokenType.Float:
                case JTokenType.String:
                case JTokenType.Boolean:
                case JTokenType.Date:
                case JTokenType.Guid:
                case JTokenType.Uri:
                case JTokenType.TimeSpan:

                    AddValue(_currentPath, value);
                    break;

                default:

                    // Any other token kind stops the load with a FormatException.
                    throw new FormatException($"Unsupported JSON token type: '{value.Type}'.");
            }
        }
        #endregion
    }
}
