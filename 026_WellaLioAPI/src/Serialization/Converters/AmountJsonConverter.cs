/*
 * Reads and writes Amount and Amount? as plain JSON numbers by converting through decimal with
 * invariant culture.
 */
using Newtonsoft.Json;
using System.Diagnostics.CodeAnalysis;

namespace WellaLio.API.Serialization.Converters;

[ExcludeFromCodeCoverage]
public sealed class AmountJsonConverter : JsonConverter
{
	public override bool CanConvert(Type objectType)
	{
		return objectType == typeof(Amount) || objectType == typeof(Amount?);
	}

	public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
	{
		if (writer == null)
			throw new ArgumentNullException(nameof(writer));

		// A null Amount? is written as JSON null rather than as a number.
		if (value == null) {
			writer.WriteNull();
			return;
		}

		var amount = (Amount)value!;
		writer.WriteValue((decimal)amount);
	}

	public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
	{
		if (reader == null)
			throw new ArgumentNullException(nameof(reader));

		// A JSON null yields a null Amount?; any other token value, such as a number or the string
		// "1.5", goes through Convert.ToDecimal.
		if (objectType == typeof(Amount?)) {
			var quantity = reader.Value is null
				? null as decimal?
				: Convert.ToDecimal(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
			return (Amount?)quantity;

		}
		else if (objectType == typeof(Amount)) {
			// A JSON null here becomes 0, because Convert.ToDecimal returns zero for null.
			var value = Convert.ToDecimal(reader.Value, System.Globalization.CultureInfo.InvariantCulture);
			return new Amount(value);
		}

		throw new JsonSerializationException("Invalid object type.");
	}
}
