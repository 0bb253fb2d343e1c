/*
 * Base for converters of T that read only JSON objects. ReadJson handles null tokens, loads the
 * object into a JObject<T> and passes it to the abstract Deserialize. WriteJson casts the value to
 * T and calls Serialize. Both are sealed, so subclasses supply only Deserialize and Serialize.
 */
using System.Reflection;
using CyroRex.Common.Extensions;

namespace CyroRex.Common.Json.Converters;

[PublicAPI]
public abstract class JsonConverter<T> : JsonConverter
{
	protected JsonConverter() { }

	public override bool CanRead => true;
	public override bool CanWrite => true;

	public override bool CanConvert(Type objectType)
	{
		if(objectType is null)
			throw new ArgumentNullException(nameof(objectType));

		return typeof(T).GetTypeInfo().IsAssignableFrom(objectType.GetTypeInfo());
	}

	public sealed override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
	{
		if(reader.TokenType == JsonToken.Null)
		{
			// A null token is accepted only for reference types or types for which IsNullable
			// holds; for a plain struct such as int it throws.
			if(!objectType.GetTypeInfo().IsClass && !objectType.IsNullable())
				throw new JsonSerializationException("Missing member value.");

			return null;
		}

		if(reader.TokenType != JsonToken.StartObject)
			throw new JsonSerializationException("Unexpected token received.");

		var jObject = new JObject<T>(JObject.Load(reader));

		return Deserialize(objectType, existingValue, jObject, serializer);
	}

	public sealed override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
	{
		Serialize(writer, (T)value!, serializer);
	}

	protected abstract T? Deserialize(Type objectType, object? existingValue, JObject<T> jObject, JsonSerializer serializer);
	protected abstract void Serialize(JsonWriter writer, T value, JsonSerializer serializer);
}
