/*
 * Writes a property name and then its serialized value; the writer must be inside an open object.
 */
namespace CyroRex.Common.Json.Extensions;

[PublicAPI]
public static class JsonSerializerExtensions
{
	public static void SerializeProperty(this JsonSerializer serializer, JsonWriter writer, string propertyName, object? value)
	{
		writer.WritePropertyName(propertyName);
		serializer.Serialize(writer, value);
	}
}
