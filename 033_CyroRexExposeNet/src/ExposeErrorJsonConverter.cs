using Newtonsoft.Json;

namespace CyroRex.Expose.Net;

/// <summary>
/// Writes an ExposeError as its code name ("proxy.subdomainNotFound") or its number, and reads
/// either form back; an unknown name reads as Unspecified.
/// </summary>
public sealed class ExposeErrorJsonConverter : JsonConverter
{
	public enum SerializationMode
	{
		CodeValue,
		Number,
	}

	private readonly SerializationMode _mode;

	public ExposeErrorJsonConverter() : this(SerializationMode.CodeValue)
	{
	}

	public ExposeErrorJsonConverter(SerializationMode mode)
	{
		_mode = mode;
	}

	/// <summary>
	/// Matches both ExposeError and ExposeError?.
	/// </summary>
	public override bool CanConvert(Type objectType) =>
		(Nullable.GetUnderlyingType(objectType) ?? objectType) == typeof(ExposeError);

	public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
	{
		// Null, or any value that is not an ExposeError, is written as JSON null.
		if (value is not ExposeError error)
		{
			writer.WriteNull();
			return;
		}

		if (_mode == SerializationMode.Number)
		{
			writer.WriteValue((int)error);
		}
		else
		{
			writer.WriteValue(ExposeErrorHelper.ToString(error));
		}
	}

	public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
	{
		switch (reader.TokenType)
		{
			case JsonToken.Null:
				// Null read into a non-nullable ExposeError becomes Unspecified instead of
				// failing.
				return Nullable.GetUnderlyingType(objectType) is null ? ExposeError.Unspecified : null;
			case JsonToken.Integer:
				// The number is cast without checking that a member has it, so unknown codes keep
				// their number. A value outside the int range throws.
				return (ExposeError)Convert.ToInt32(reader.Value);
			case JsonToken.String:
				var text = (string)reader.Value!;
				if (ExposeErrorHelper.TryParse(text, out var error))
				{
					return error;
				}
				// Falls back to member names, ignoring case. Enum.TryParse also accepts a digit
				// string such as "7", even if no member has that number.
				return Enum.TryParse<ExposeError>(text, true, out error) ? error : ExposeError.Unspecified;
			default:
				// Floats, objects, arrays and booleans are rejected.
				throw new JsonSerializationException($"Unexpected token {reader.TokenType} for {nameof(ExposeError)}.");
		}
	}
}
