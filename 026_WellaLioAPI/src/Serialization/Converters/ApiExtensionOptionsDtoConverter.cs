/*
 * Reads ApiExtensionOptionsDto objects so each one keeps the serializer that read it, letting it
 * later turn its extra JSON properties into typed options.
 */
using WellaLio.API.Configuration;
using Newtonsoft.Json;

namespace WellaLio.API.Serialization.Converters;

public sealed class ApiExtensionOptionsDtoConverter : JsonConverter
{
	public override bool CanConvert(Type objectType)
	{
		return objectType == typeof(ApiExtensionOptionsDto);
	}

	public override bool CanWrite => false;

	public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
	{
		throw new NotSupportedException();
	}

	public override object ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
	{
		if (reader.TokenType == JsonToken.Null)
		{
			return null!;
		}

		// Populate fills IsEnabled and Extra on this serializer-carrying instance.
		var options = new ApiExtensionOptionsDto(serializer);
		serializer.Populate(reader, options);

		return options;
	}
}
