/*
 * Reads RegisterReceiptPrintContextDTO polymorphically from JSON. ReadJson buffers the object into
 * a JObject, reads the printer-name property, and creates the email, POS or base DTO from its
 * value. It then replays the buffered JSON into that instance with the serializer's Populate. The
 * printer-name property's JSON name is resolved through JsonHelper and kept in a field after the
 * first read. Writing is not supported, so serialization falls back to Json.NET's default
 * handling.
 */
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WellaLio.API.DTOs;
using WellaLio.API.Helpers;

namespace WellaLio.API.Serialization.Converters
{
	public sealed class RegisterReceiptPrintContextDTOJsonConverter : JsonConverter
	{
		/// <summary>
		/// Cached JSON name of PrinterName, resolved with the serializer passed to the first
		/// ReadJson call and reused afterwards.
		/// </summary>
		private string printerNamePropertyName;

		/// <summary>
		/// Only the exact base type is matched, so requests for a subtype itself are deserialized
		/// without this converter.
		/// </summary>
		public override bool CanConvert(Type objectType)
		{
			return objectType == typeof(RegisterReceiptPrintContextDTO);
		}

		/// <summary>
		/// Returning false tells Json.NET not to call WriteJson and to serialize these objects
		/// normally.
		/// </summary>
		public override bool CanWrite => false;

		public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
		{
			if (reader == null)
			{
				throw new ArgumentNullException(nameof(reader));
			}

			if (serializer == null)
			{
				throw new ArgumentNullException(nameof(serializer));
			}

			// A JSON null yields a null DTO without touching the name cache.
			if (reader.TokenType == JsonToken.Null) return null;

			var printerNamePropertyName = this.GetOrSetPrinterNamePropertyName(serializer);

			// The whole object is loaded so the printer name can be read before the target type is
			// chosen, wherever the property appears.
			var jObject = JObject.Load(reader);

			var jToken = jObject.GetValue(printerNamePropertyName, StringComparison.Ordinal);

			// A missing printer-name property is an error, but a present JSON null passes and
			// selects the base type.
			if (jToken == null) throw new JsonSerializationException($"Required property '{printerNamePropertyName}' was not found in JSON.");

			var printerName = jToken.Value<string>();

			var result = CreateRegisterReceiptPrintContextDTO(printerName);

			// The original reader has already consumed the object, so a fresh reader over the
			// buffered JObject feeds Populate.
			reader = jObject.CreateReader();

			// Populate fills all properties, including the printer name, into the already-chosen
			// subtype.
			serializer.Populate(reader, result);

			return result;
		}

		private static RegisterReceiptPrintContextDTO CreateRegisterReceiptPrintContextDTO(string printerName)
		{
			// Matching is case-sensitive: "email" picks the email DTO, while "Email", null or an
			// unknown name falls to the base type.
			switch (printerName)
			{
				case "email":
				{
					return new RegisterReceiptEmailPrintContextDTO();
				}
				case "pos":
				{
					return new RegisterReceiptPosPrintContextDTO();
				}
				default:
				{
					return new RegisterReceiptPrintContextDTO();
				}
			}
		}

		/// <summary>
		/// Never reached while CanWrite is false.
		/// </summary>
		public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// The cache is filled only while the field is null or empty, so the resolver runs once per
		/// converter instance.
		/// </summary>
		private string GetOrSetPrinterNamePropertyName(JsonSerializer jsonSerializer)
		{
			if (string.IsNullOrEmpty(this.printerNamePropertyName))
			{
				this.printerNamePropertyName = JsonHelper.GetJsonPropertyName(jsonSerializer, typeof(RegisterReceiptPrintContextDTO), nameof(RegisterReceiptPrintContextDTO.PrinterName));
			}

			return this.printerNamePropertyName;
		}
	}
}
