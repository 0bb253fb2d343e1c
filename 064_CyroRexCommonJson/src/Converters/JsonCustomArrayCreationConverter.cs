/*
 * Base for converters that build the target instance themselves from a JSON array and then let the
 * serializer fill it. Writing is turned off through CanWrite.
 */
using System.Reflection;

namespace CyroRex.Common.Json.Converters;

[PublicAPI]
public abstract class JsonCustomArrayCreationConverter<T> : JsonConverter
	where T : class
{
	protected JsonCustomArrayCreationConverter() { }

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

		// Loading the whole array first lets Create inspect its items. CreateReader then gives
		// Populate a fresh reader over the same tokens, since the original reader has already
		// moved past them.
		var jArray = JArray.Load(reader);
		var target = Create(objectType, existingValue, jArray);

		if(target is not null)
			serializer.Populate(jArray.CreateReader(), target);

		return target;
	}

	public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
	{
		throw new NotImplementedException();
	}

	protected abstract T? Create(Type objectType, object? existingValue, JArray jArray);
}
