/*
 * Adapts Newtonsoft's reader- and writer-based JsonSerializer to plain strings: reading wraps the
 * text in a StringReader, and writing goes through a JsonTextWriter into a StringBuilder.
 */
using Newtonsoft.Json;
using System;
using System.IO;
using System.Text;

namespace CyroRex.mPOS.ApiClient.Extensions {
	internal static class JsonSerializerExtensions {
		public static object Deserialize(this JsonSerializer self, string json, Type type) {
			using (var sr = new StringReader(json)) {
				return self.Deserialize(sr, type);
			}
		}

		public static T Deserialize<T>(this JsonSerializer self, string json) {
			using (var sr = new StringReader(json)) {
				return (T) self.Deserialize(sr, typeof(T));
			}
		}

		public static string Serialize(this JsonSerializer self, object payload) {
			// A null payload is rejected up front instead of being written out as JSON null.
			if (payload == null) {
				throw new ArgumentNullException(nameof(payload));
			}

			var sb = new StringBuilder();

			using (var stringWriter = new StringWriter(sb)) {
				using (var jsonWriter = new JsonTextWriter(stringWriter)) {
					self.Serialize(jsonWriter, payload);
					return sb.ToString();
				}
			}
		}
	}
}
