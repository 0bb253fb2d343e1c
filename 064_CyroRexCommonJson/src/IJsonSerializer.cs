/*
 * Contract for serializers of ValueType, reading and writing through context objects.
 */
namespace CyroRex.Common.Json;

public interface IJsonSerializer
{
	Type ValueType { get; }

	object Deserialize(JsonDeserializationContext context);
	void   Serialize(JsonSerializationContext context, object value);
}
