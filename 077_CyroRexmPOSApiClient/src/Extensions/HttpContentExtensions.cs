/*
 * Deserializes an HTTP body by reading it fully as a string and handing it to the caller's
 * Newtonsoft JsonSerializer; the generic form casts the untyped result, so a result of another
 * type fails with InvalidCastException.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace CyroRex.mPOS.ApiClient.Extensions {
	internal static class HttpContentExtensions {
		public static async Task<T> GetAsAsync<T>(this HttpContent self, JsonSerializer jsonSerializer) {
			return (T)await GetAsAsync(self, jsonSerializer, typeof(T));
		}

		public static async Task<object> GetAsAsync(this HttpContent self, JsonSerializer jsonSerializer, Type type) {
			if (self == null) {
				throw new ArgumentNullException(nameof(self));
			}

			var content = await self.ReadAsStringAsync();
			return jsonSerializer.Deserialize(content, type);
		}
	}
}
