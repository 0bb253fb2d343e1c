/*
 * Writes VatRate and VatRate? as plain JSON numbers and reads them back. WriteJson goes through
 * VatRate's explicit conversion to decimal?. ReadJson converts the token value to decimal with the
 * invariant culture, so a numeric string such as "0.2" is also accepted.
 */
using System;
using System.Globalization;

namespace WellaLio.API.Serialization.Converters
{
    public sealed class VatRateJsonConverter : Newtonsoft.Json.JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(VatRate) || objectType == typeof(VatRate?);
        }

        public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, Newtonsoft.Json.JsonSerializer serializer)
        {
            if (writer is null)
            {
                throw new ArgumentNullException(nameof(writer));
            }

            if (value is null)
            {
                writer.WriteNull();
                return;
            }

            var vatRate = (VatRate)value;
            writer.WriteValue((decimal?)vatRate);
        }

        public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, Newtonsoft.Json.JsonSerializer serializer)
        {
            if (reader is null)
            {
                throw new ArgumentNullException(nameof(reader));
            }

            if (objectType == typeof(VatRate?))
            {
                // For the nullable type, a JSON null gives a null VatRate?.
                decimal? value = reader.Value is null ? null : Convert.ToDecimal(reader.Value, CultureInfo.InvariantCulture);
                VatRate? vatRate = value is null ? null : (VatRate?)value.Value;
                return vatRate;
            }
            else if (objectType == typeof(VatRate))
            {
                // Convert.ToDecimal returns 0 for a null Value, so a JSON null read as a
                // non-nullable VatRate becomes new VatRate(0).
                decimal value = Convert.ToDecimal(reader.Value, CultureInfo.InvariantCulture);
                VatRate vatRate = new VatRate(value);
                return vatRate;
            }
            else
            {
                // Any other requested type is rejected.
                throw new Newtonsoft.Json.JsonSerializationException("Invalid object type.");
            }
        }
    }
}
