using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WellaLio.API.DTOs;

namespace WellaLio.API.Serialization.Converters;

public sealed class QuantityDTOJsonConverter : JsonConverter<QuantityDTO>
{
	/// <summary>
	/// Accepts a full object or a bare number. A number such as 3.5 becomes a QuantityDTO with
	/// Amount 3.5. Any other token, null included, throws with the token's path.
	/// </summary>
	public override QuantityDTO? ReadJson(JsonReader reader, Type objectType, QuantityDTO? existingValue, bool hasExistingValue, JsonSerializer serializer)
	{
		if (reader == null)
			throw new ArgumentNullException(nameof(reader));

		var jToken = JToken.Load(reader);

		return jToken.Type switch
		{
			JTokenType.Object => jToken.ToObject<QuantityDTO?>(),
			JTokenType.Float or JTokenType.Integer => new QuantityDTO { Amount = jToken.Value<decimal>() },
			_ => throw new JsonSerializationException("Invalid " + reader.Path + " value."),
		};
	}

	public override void WriteJson(JsonWriter writer, QuantityDTO? value, JsonSerializer serializer)
	{
		//	there is no need to perform conversion through JsonConverter instance if the object is referenced only directly in the object model;
		//	therefore, let's remove it and pass serialization to the next in the chain

		if (serializer is null)
			throw new ArgumentNullException(nameof(serializer));

		// The removal stays on this serializer instance, so later QuantityDTO writes through it
		// also skip this converter.
		serializer.Converters.Remove(this);
		serializer.Serialize(writer, value);
	}
}
