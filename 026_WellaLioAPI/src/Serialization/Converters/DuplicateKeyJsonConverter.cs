/*
 * Writes a DuplicateKey as just its Name, or null; reading is switched off, so Newtonsoft handles
 * DuplicateKey input itself.
 */
using Newtonsoft.Json;

namespace WellaLio.API.Serialization.Converters;

internal sealed class DuplicateKeyJsonConverter : JsonConverter
{
	private readonly Type _duplicateKeyType = typeof(DuplicateKey);

	public override bool CanConvert(Type objectType)
	{
		return objectType == _duplicateKeyType;
	}

	public override bool CanRead => false;

	public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
	{
		var duplicateKey = (DuplicateKey?) value;
		if (duplicateKey is null) {
			writer.WriteNull();
			return;
		}
		// Serializing Name through the serializer applies its settings and converters to the name
		// value.
		serializer.Serialize(writer, duplicateKey.Name);
	}

	public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
	{
		throw new NotSupportedException();
	}
}
