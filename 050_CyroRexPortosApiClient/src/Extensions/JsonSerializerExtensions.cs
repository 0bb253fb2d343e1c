/*
 * String-based wrappers around Newtonsoft's reader- and writer-based JsonSerializer, so callers
 * can deserialize from and serialize to plain strings.
 */
using System.IO;
using System.Text;
using System;
using Newtonsoft.Json;
namespace CyroRex.Portos.ApiClient.Extensions {
  internal static class JsonSerializerExtensions {
    public static object Deserialize(this JsonSerializer self, string json, Type type) {
      using(var reader = new StringReader(json)) {
        return self.Deserialize(reader, type);
      }
    }

    /// <summary>
    /// Casts the result to T; a null result throws on the cast when T is a value type.
    /// </summary>
    public static T Deserialize<T>(this JsonSerializer self, string json) {
      using(var reader = new StringReader(json)) {
        return (T) self.Deserialize(reader, typeof(T));
      }
    }
    public static string Serialize(this JsonSerializer self, object payload) {
      // A null payload throws instead of being written as JSON null.
      if (payload == null) {
        throw new ArgumentNullException(nameof(payload));
      }
      var builder = new StringBuilder();
      using(var writer = new StringWriter(builder)) {
        using(var jsonWriter = new JsonTextWriter(writer)) {
          self.Serialize(jsonWriter, payload);
          // The text is taken from the builder while both writers are still open, before they are
          // disposed.
          return builder.ToString();
        }
      }
    }
  }
}
