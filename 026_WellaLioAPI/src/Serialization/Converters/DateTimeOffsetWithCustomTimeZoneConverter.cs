/*
 * Shifts DateTimeOffset values into a fixed time zone both when reading and when writing JSON,
 * leaving parsing and formatting to an inner serializer that copies the outer serializer's date
 * settings before each call.
 */
using Newtonsoft.Json;

namespace WellaLio.API.Serialization.Converters;

internal sealed class DateTimeOffsetWithCustomTimeZoneConverter : JsonConverter
{
	private readonly TimeZoneInfo _timeZoneInfo;
	private readonly JsonSerializer _jsonSerializer;

	public DateTimeOffsetWithCustomTimeZoneConverter(TimeZoneInfo timeZoneInfo)
	{
		_timeZoneInfo = timeZoneInfo ?? throw new ArgumentNullException(nameof(timeZoneInfo));

		// A fresh serializer holds no converters, so delegating to it cannot recurse back into
		// this converter.
		_jsonSerializer = new JsonSerializer();
	}

	public override bool CanConvert(Type objectType)
	{
		return objectType == typeof(DateTimeOffset) || objectType == typeof(DateTimeOffset?);
	}

	public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer jsonSerializer)
	{
		InitializeJsonSerializerWith(jsonSerializer);
		var obj = _jsonSerializer.Deserialize(reader, objectType);
		if (obj is DateTimeOffset dateTime) {
			// Keeps the same instant but changes the offset, e.g. 12:00+00:00 into a +02:00 zone
			// becomes 14:00+02:00; null stays null.
			obj = TimeZoneInfo.ConvertTime(dateTime, _timeZoneInfo);
		}
		return obj;
	}

	public override void WriteJson(JsonWriter writer, object? value, JsonSerializer jsonSerializer)
	{
		if (value == null) {
			writer.WriteNull();
			return;
		}
		var time = (DateTimeOffset) value;
		var dateTime = TimeZoneInfo.ConvertTime(time, _timeZoneInfo);
		InitializeJsonSerializerWith(jsonSerializer);
		_jsonSerializer.Serialize(writer, dateTime);
	}

	/// <summary>
	/// Only these three date settings are copied; the outer serializer's other settings and
	/// converters do not reach the inner one.
	/// </summary>
	private void InitializeJsonSerializerWith(JsonSerializer jsonSerializer)
	{
		_jsonSerializer.DateFormatHandling = jsonSerializer.DateFormatHandling;
		_jsonSerializer.DateFormatString = jsonSerializer.DateFormatString;
		_jsonSerializer.DateTimeZoneHandling = jsonSerializer.DateTimeZoneHandling;
	}
}
