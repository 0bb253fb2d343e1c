/*
 * Typed serializer contract whose Deserialize hides the object-returning one from IJsonSerializer.
 */
namespace CyroRex.Common.Json;

[PublicAPI]
public interface IJsonSerializer<TValue> : IJsonSerializer
{
	new TValue Deserialize(JsonDeserializationContext context);
	void       Serialize(JsonSerializationContext context, TValue value);
}
