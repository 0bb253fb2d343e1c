/*
 * Flattens a JSON document into a case-insensitive, sorted key/value dictionary whose keys are
 * property paths joined by the configuration separator, with array elements keyed by index. Parse
 * creates a new parser per call; the root object is walked recursively. A stack of path segments
 * is pushed on entering each property or element and popped on leaving, with the current path
 * recomputed each time. For example {"a":{"b":[1,null]}} yields "a:b:0" = "1" and "a:b:1" = null.
 * Empty objects and arrays add no keys.
 */
using Microsoft.Extensions.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace WellaLio.API.Configuration.Json
{
   // This class is a modified version of Microsoft.Extensions.Configuration.Json.JsonConfigurationFileParser.
   // The modifications are implemented to treat null-literal in a JSON source as a 'null'-value instead of being treated as non-existent entry.
   // The Microsoft implementation is documented in https://github.com/dotnet/runtime/issues/18610 and https://github.com/aspnet/Extensions/issues/69.

   internal class JsonConfigurationFileParser
   {
      private string _currentPath;

      /// <summary>
      /// Case-insensitive keys mean {"A":1,"a":2} is rejected as a duplicate rather than
      /// overwritten.
      /// </summary>
      private readonly IDictionary<string, string> _data = new SortedDictionary<string, string>(StringComparer.OrdinalIgnoreCase);
      /// <summary>
      /// Holds the path segments from the root down to the value being visited.
      /// </summary>
      private readonly Stack<string> _context = new Stack<string>();

      private JsonConfigurationFileParser() { }

      /// <summary>
      /// A new instance per call keeps the dictionary, stack and path from being shared between
      /// parses.
      /// </summary>
      public static IDictionary<string, string> Parse(Stream input) => new JsonConfigurationFileParser().ParseStream(input);

      private IDictionary<string, string> ParseStream(Stream input)
      {
         _data.Clear();

         // Disposing the reader also disposes the input stream.
         using (var streamReader = new StreamReader(input))
         {
            // DateParseHandling.None keeps date-like strings as plain strings, so their text is
            // stored exactly as written.
            var jsonReader = new JsonTextReader(new StringReader(streamReader.ReadToEnd())) { DateParseHandling = DateParseHandling.None };
            var jsonToken = JToken.ReadFrom(jsonReader, new JsonLoadSettings
            {
               CommentHandling = CommentHandling.Ignore
            });
            // Content after the root other than a comment throws in the reader.
            while (jsonReader.Read()) { }

            // Only an object can be the root; a root array or scalar throws FormatException.
            if (jsonToken.Type != JTokenType.Object)
            {
               throw new FormatException($"Unsupported JSON token type: '{jsonToken.Type}'.");
            }
            VisitElement((JObject)jsonToken);
         }

         return _data;
      }

      private void VisitElement(JObject element)
      {
         foreach (var property in element)
         {
            EnterContext(property.Key);
            VisitValue(property.Value);
            ExitContext();
         }
      }

      private void VisitValue(JToken value)
      {
         switch (value.Type)
         {
            // Comments and undefined values add no entry.
            case JTokenType.Comment:
            case JTokenType.Undefined:
               break;

            case JTokenType.Object:
               VisitElement((JObject)value);
               break;

            case JTokenType.Array:
               // Indexes are formatted with the invariant culture, so keys read "items:0",
               // "items:1" regardless of the current culture.
               var index = 0;
               var array = (JArray)value;
               foreach (var arrayElement in array)
               {
                  EnterContext(index.ToString(CultureInfo.InvariantCulture));
                  VisitValue(arrayElement);
                  ExitContext();
                  index++;
               }
               break;

            case JTokenType.Null:
               AddValue(_currentPath, (string)null);
               break;

            // Scalars are stored as their invariant-culture text, so 1.5 becomes "1.5" in every
            // locale.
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
               // Other token kinds, such as raw or byte values, are rejected.
               throw new FormatException($"Unsupported JSON token type: '{value.Type}'.");
         }
      }

      private void AddValue(string key, JToken value)
      {
         AddValue(key, ((JValue)value).ToString(CultureInfo.InvariantCulture));
      }

      private void AddValue(string key, string value)
      {
         // Throws on a repeated key, including one that differs only in case, instead of letting a
         // later value replace an earlier one.
         if (_data.ContainsKey(key))
         {
            throw new FormatException("Duplicate key: '" + key + "'.");
         }
         _data[key] = value;
      }

      private void EnterContext(string context)
      {
         _context.Push(context);
         // Stack enumerates from the top, so the segments are reversed to run root first: pushing
         // "a" then "b" gives "a:b", not "b:a".
         _currentPath = ConfigurationPath.Combine(_context.Reverse());
      }

      private void ExitContext()
      {
         // Recomputing after the pop restores the parent path for the next sibling property or
         // array element.
         _ = _context.Pop();
         _currentPath = ConfigurationPath.Combine(_context.Reverse());
      }
   }
}
