/*
 * Writes ApiErrorCode values, including those of derived types, as their Value member, and writes
 * null as JSON null.
 */
using Newtonsoft.Json;
using WellaLio.API.DTOs;

namespace WellaLio.API.Serialization.Converters;

public sealed class ApiErrorCodesJsonConverter : JsonConverter
{
	public override bool CanConvert(Type objectType)
	{
		return typeof(ApiErrorCode).IsAssignableFrom(objectType);
	}

	/// <summary>
	/// With CanRead false, Newtonsoft reads ApiErrorCode through its default handling and never
	/// calls ReadJson.
	/// </summary>
	public override bool CanRead => false;

	public override object ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
	{
		throw new NotSupportedException();
	}

	public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
	{
		if (writer == null)
			throw new ArgumentNullException(nameof(writer));

		var errorCode = (ApiErrorCode?)value;

		if (errorCode is null) {
			writer.WriteNull();
		}
		else {
			writer.WriteValue(errorCode.Value);
		}
	}
}
