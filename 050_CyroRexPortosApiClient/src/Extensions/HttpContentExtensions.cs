/*
 * Reads an entire HTTP body as a string and deserializes it with the given Newtonsoft serializer,
 * to either a runtime Type or a generic T; the generic form casts the non-generic result.
 */
using System.Net.Http;
using System.Threading.Tasks;
using System;
using Newtonsoft.Json;
namespace CyroRex.Portos.ApiClient.Extensions {
  internal static class HttpContentExtensions {
    public static async Task<T> GetAsAsync<T>(this HttpContent self, JsonSerializer jsonSerializer) {
      return (T) await self.GetAsAsync(typeof(T), jsonSerializer);
    }
    public static async Task<object> GetAsAsync(this HttpContent self, Type type, JsonSerializer jsonSerializer) {
      if (self == null) {
        throw new ArgumentNullException(nameof(self));
      }

      // The whole body is buffered in memory as text before parsing starts.
      var json = await self.ReadAsStringAsync();
      return jsonSerializer.Deserialize(json, type);
    }
  }
}
