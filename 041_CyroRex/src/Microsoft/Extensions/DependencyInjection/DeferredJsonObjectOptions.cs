/*
 * Serializer settings for the factory. Null means JsonSerializer.CreateDefault is used.
 */
using Newtonsoft.Json;

namespace Microsoft.Extensions.DependencyInjection
{
	public class DeferredJsonObjectOptions
	{
		public JsonSerializerSettings? SerializerSettings { get; set; }
	}
}
