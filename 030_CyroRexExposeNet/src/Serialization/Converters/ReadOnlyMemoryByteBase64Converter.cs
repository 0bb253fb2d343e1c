using System;
using Newtonsoft.Json;

namespace CyroRex.Expose.Net.Serialization.Converters;

/// <summary>
///     Provides a converter for serializing <see cref="ReadOnlyMemory{Byte}"/> to and from Base64-encoded strings in JSON.
/// </summary>
/// <example>
///     Usage:
///     <code>
/// 	[JsonConverter(typeof(ReadOnlyMemoryByteBase64Converter))]
/// 	public ReadOnlyMemory&lt;byte&gt; Data { get; set; }
///     </code>
/// </example>
public sealed class ReadOnlyMemoryByteBase64Converter : JsonConverter<ReadOnlyMemory<byte>>
{
	/// <summary>
	///     The default instance of <see cref="ReadOnlyMemoryByteBase64Converter"/>.
	/// </summary>
	public static readonly ReadOnlyMemoryByteBase64Converter Instance = new();

	/// <inheritdoc />
	public override void WriteJson(JsonWriter writer, ReadOnlyMemory<byte> value, JsonSerializer serializer)
	{
		// An empty memory writes an empty string, not null.
		var base64 = Convert.ToBase64String(value.Span);
		writer.WriteValue(base64);
	}

	/// <inheritdoc />
	public override ReadOnlyMemory<byte> ReadJson(
		JsonReader reader,
		Type objectType,
		ReadOnlyMemory<byte> existingValue,
		bool hasExistingValue,
		JsonSerializer serializer)
	{
		// A JSON null reads back as an empty memory, so null and empty are not distinguished after
		// a round trip.
		if (reader.TokenType == JsonToken.Null)
			return default;

		if (reader.TokenType != JsonToken.String)
			throw new JsonSerializationException($"Unexpected token parsing ReadOnlyMemory<byte>. Expected String, got {reader.TokenType}.");

		var str = (string)reader.Value!;
		// Throws FormatException for text that is not valid Base64.
		var bytes = Convert.FromBase64String(str);
		return new ReadOnlyMemory<byte>(bytes);
	}

}
