/*
 * Bundles the writer and serializer a serialize call needs, rejecting null for either in the
 * constructor.
 */
namespace CyroRex.Common.Json;

[PublicAPI]
public sealed class JsonSerializationContext
{
	public JsonSerializationContext(JsonWriter writer, JsonSerializer serializer)
	{
		if(writer is null)
			throw new ArgumentNullException(nameof(writer));

		if(serializer is null)
			throw new ArgumentNullException(nameof(serializer));

		JsonWriter = writer;
		JsonSerializer = serializer;
	}

	public JsonWriter JsonWriter { get; }
	public JsonSerializer JsonSerializer { get; }
}
