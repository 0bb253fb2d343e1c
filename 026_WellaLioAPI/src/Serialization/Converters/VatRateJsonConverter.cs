/*
 * Converts VatRate and nullable VatRate to and from plain JSON numbers through their decimal
 * conversions. Reading uses the current token's value with invariant culture, and writing emits
 * null for a null value.
 */
using Newtonsoft.Json;
using System;
using System.Globalization;

namespace WellaLio.API.Serialization.Converters;

public sealed class VatRateJsonConverter : JsonConverter
{
    public override bool CanConvert(Type objectType) =>
        objectType == typeof(VatRate) ||
        objectType == typeof(VatRate?);

    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
        ArgumentNullException.ThrowIfNull(writer, nameof(writer));

        if (value is null)
        {
            writer.WriteNull();
            return;
        }

        var vatRate = (VatRate)value!;

        // The cast goes through the VatRate-to-decimal conversion and selects the nullable decimal
        // overload of WriteValue.
        writer.WriteValue((decimal?)vatRate);
    }

    public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
    {
        ArgumentNullException.ThrowIfNull(reader, nameof(reader));

        if (objectType == typeof(VatRate?))
        {
            // A null token stays null; a number such as 21 goes through Convert.ToDecimal and then
            // the decimal-to-VatRate conversion.
            decimal? vatRateDecimal = reader.Value is null ? null : Convert.ToDecimal(reader.Value, CultureInfo.InvariantCulture);

            return vatRateDecimal.HasValue ? (VatRate?)(VatRate)vatRateDecimal : null;
        }

        if (objectType == typeof(VatRate))
        {
            // A null token reaches Convert.ToDecimal, which returns 0 for null, and that 0 is
            // wrapped in a VatRate.
            decimal vatRateDecimal = Convert.ToDecimal(reader.Value, CultureInfo.InvariantCulture);

            return new VatRate(vatRateDecimal);
        }

        throw new JsonSerializationException("Invalid object type.");
    }
}
