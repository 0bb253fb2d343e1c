/*
 * Adapts a JsonConverter<T> for a struct T to Nullable<T>, handling null itself and passing only
 * real values to the inner converter.
 */
namespace CyroRex.Common.Json.Converters;

[PublicAPI]
public sealed class NullableJsonConverterWrapper<T> : JsonConverter
	where T : struct
{
	private readonly JsonConverter jsonConverter;

	public NullableJsonConverterWrapper(JsonConverter<T> jsonConverter)
	{
		if(jsonConverter is null)
			throw new ArgumentNullException(nameof(jsonConverter));

		this.jsonConverter = jsonConverter;
	}

	public override bool CanConvert(Type objectType)
	{
		return objectType == typeof(T?);
	}

	public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
	{
		T? value = null;

		// Checking the token first keeps JSON null away from the inner converter, whose ReadJson
		// rejects null for a plain struct.
		if(reader.TokenType != JsonToken.Null)
			value = (T)jsonConverter.ReadJson(reader, typeof(T), existingValue, serializer)!;

		return value;
	}

	public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
	{
		// A null value casts to an empty T?, which takes the else branch and writes JSON null.
		var nullable = (T?)value;

		if(nullable.HasValue)
			jsonConverter.WriteJson(writer, nullable.Value, serializer);
		else
			serializer.Serialize(writer, null);
	}
}
