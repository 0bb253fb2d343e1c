/*
 * Bundles what a deserialize call needs: reader, target type, serializer and an optional existing
 * value.
 */
namespace CyroRex.Common.Json;

[PublicAPI]
public sealed class JsonDeserializationContext
{
	/// <summary>
	/// Reader, type and serializer are required and throw when null; ExistingValue stays null with
	/// this constructor.
	/// </summary>
	public JsonDeserializationContext(JsonReader reader, Type objectType, JsonSerializer serializer)
	{
		if(reader is null)
			throw new ArgumentNullException(nameof(reader));

		if(objectType is null)
			throw new ArgumentNullException(nameof(objectType));

		if(serializer is null)
			throw new ArgumentNullException(nameof(serializer));

		JsonReader = reader;
		ObjectType = objectType;
		JsonSerializer = serializer;
	}

	/// <summary>
	/// Delegates the null checks to the three-argument constructor, then records the existing
	/// value, which may be null.
	/// </summary>
	public JsonDeserializationContext(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
		: this(reader, objectType, serializer)
	{
		ExistingValue = existingValue;
	}

	public JsonReader JsonReader { get; }
	public Type ObjectType { get; }
	public object? ExistingValue { get; }
	public JsonSerializer JsonSerializer { get; }
}
