/*
 * Redirects conversion of each type listed in a JsonTypeMap to its mapped type, so an interface in
 * JSON is read as the class it maps to.
 */
using CyroRex.Reflection.Extensions;

namespace CyroRex.Common.Json.Converters;

[PublicAPI]
public sealed class JsonTypeMapConverter : JsonConverter
{
	private JsonTypeMap typeMap;

	public JsonTypeMapConverter(JsonTypeMap typeMap)
	{
		this.typeMap = typeMap;
	}

	public override bool CanConvert(Type objectType)
	{
		return typeMap.Contains(objectType);
	}

	public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
	{
		var destinationType = typeMap![objectType]!;

		// A null token goes to GetDefaultValue of the mapped type instead of to the serializer.
		return reader.TokenType == JsonToken.Null
			? destinationType.GetDefaultValue()
			: serializer.Deserialize(reader, destinationType);
	}

	public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
	{
		serializer.Serialize(writer, value);
	}
}
