/*
 * A Newtonsoft.Json converter that writes ReadOnlyMemory<byte> as a Base64 JSON string and reads
 * it back. It also handles the nullable form of that type. The shared Instance can be registered
 * once, since the converter holds no state.
 */
using System;

using Newtonsoft.Json;

namespace CyroRex.Expose.Net.Serialization.Converters;

public sealed class ReadOnlyMemoryByteBase64Converter : JsonConverter
{
	public static readonly ReadOnlyMemoryByteBase64Converter Instance =
		new ReadOnlyMemoryByteBase64Converter();

	public override bool CanConvert(Type objectType)
	{
		// Unwrapping Nullable lets ReadOnlyMemory<byte>? match here as well.
		var underlyingType = Nullable.GetUnderlyingType(objectType) ?? objectType;
		return underlyingType == typeof(ReadOnlyMemory<byte>);
	}

	public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
	{
		ArgumentNullException.ThrowIfNull(writer);

		if (value is null)
		{
			writer.WriteNull();
			return;
		}

		ReadOnlyMemory<byte> memoryValue;

		// Support both T? erased to object and direct ReadOnlyMemory<byte>
		if (value is ReadOnlyMemory<byte> m)
		{
			memoryValue = m;
		}
		else
		{
			throw new JsonSerializationException(
				$"Cannot serialize value of type '{value.GetType()}'. Expected '{typeof(ReadOnlyMemory<byte>)}'.");
		}

		// For example, the bytes 1, 2, 3 are written as "AQID".
		string base64 = Convert.ToBase64String(memoryValue.Span);
		writer.WriteValue(base64);
	}

	public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
	{
		ArgumentNullException.ThrowIfNull(reader);
		ArgumentNullException.ThrowIfNull(objectType);

		// Only a nullable target may receive JSON null; for a plain ReadOnlyMemory<byte>, null
		// throws.
		bool isNullable = !(Nullable.GetUnderlyingType(objectType) is null);

		if (reader.TokenType == JsonToken.Null)
		{
			if (!isNullable)
			{
				throw new JsonSerializationException(
					$"Cannot convert null JSON value to non-nullable type '{objectType}'.");
			}

			return null;
		}

		if (reader.TokenType != JsonToken.String)
		{
			throw new JsonSerializationException(
				$"Cannot convert JSON token '{reader.TokenType}' to '{objectType}'. Expected a Base64 string.");
		}

		if (reader.Value is not string base64)
		{
			throw new JsonSerializationException(
				$"Cannot convert JSON string token to '{objectType}' because the token value is not a string.");
		}

		try
		{
			// An empty string decodes to zero bytes, which yields an empty memory rather than
			// null.
			byte[] bytes = Convert.FromBase64String(base64);
			return new ReadOnlyMemory<byte>(bytes);
		}
		catch (FormatException ex)
		{
			// This keeps the original FormatException as the inner exception, so callers only have
			// to catch one serialization exception type.
			throw new JsonSerializationException(
				$"Cannot convert JSON string to '{objectType}'. The value is not valid Base64.", ex);
		}
	}
}
