/*
 * Object form of the array creation converter. The loaded JSON object is wrapped in a JObject<T>
 * so Create can choose or build the instance using typed member lookups. The serializer then
 * populates that instance, and writing is turned off through CanWrite.
 */
using System.Reflection;

namespace CyroRex.Common.Json.Converters;

[PublicAPI]
public abstract class JsonCustomCreationConverter<T> : JsonConverter
	where T : class
{
	protected JsonCustomCreationConverter() { }

	public override bool CanWrite => false;

	public override bool CanConvert(Type objectType)
	{
		if(objectType is null)
			throw new ArgumentNullException(nameof(objectType));

		return typeof(T).GetTypeInfo().IsAssignableFrom(objectType.GetTypeInfo());
	}

	public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
	{
		if(reader.TokenType == JsonToken.Null)
			return null;

		var jObject = JObject.Load(reader);
		var jsonObject = new JObject<T>(jObject);

		var target = Create(objectType, existingValue, jsonObject);

		// When Create returns null, nothing is populated and null is the result.
		if(target is not null)
			serializer.Populate(jObject.CreateReader(), target);

		return target;
	}

	public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
	{
		throw new NotImplementedException();
	}

	protected abstract T? Create(Type objectType, object? existingValue, JObject<T> jObject);
}
