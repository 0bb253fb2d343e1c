/*
 * Maps Quantity and Quantity? to and from bare JSON numbers, using decimal as the go-between and
 * invariant culture for parsing.
 */
using System.Diagnostics.CodeAnalysis;
using Newtonsoft.Json;

namespace WellaLio.API.Serialization.Converters;

[ExcludeFromCodeCoverage]
public sealed class QuantityJsonConverter : JsonConverter
{
	public override bool CanConvert(Type objectType)
	{
		return objectType == typeof(Quantity) || objectType == typeof(Quantity?);
	}

	public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
	{
		if (writer == null)
			throw new ArgumentNullException(nameof(writer));

		// Null is emitted as a JSON null token.
		if (value == null) {
			writer.WriteNull();
			return;
		}

		var quantity = (Quantity)value!;
		writer.WriteValue((decimal)quantity);
	}

	public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
	{
		if (reader == null)
			throw new ArgumentNullException(nameof(reader));

		// A JSON null gives a null Quantity?; other values, numeric or string such as "2.5", are
		// parsed as decimal.
		if (objectType == typeof(Quantity?)) {
			var quantity = reader.Value is null
				? null as decimal?
				: Convert.ToDecimal(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
			return (Quantity?)quantity;

		}
		else if (objectType == typeof(Quantity)) {
			// Convert.ToDecimal returns 0 for a null value, so a JSON null becomes a zero Quantity
			// here.
			var value = Convert.ToDecimal(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
			return new Quantity(value);
		}

		throw new JsonSerializationException("Invalid object type.");
	}
}
