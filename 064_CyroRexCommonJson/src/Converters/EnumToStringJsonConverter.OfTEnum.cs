/*
 * Converts values of the single enum type TEnum to and from their JSON string names. The
 * constructor rejects a non-enum type argument, so CanConvert can compare types directly.
 */
using System.Reflection;

namespace CyroRex.Common.Json.Converters;

[PublicAPI]
public class EnumToStringJsonConverter<TEnum> : JsonConverter
{
	private readonly Type enumType;
	/// <summary>
	/// Passed to Enum.Parse, so with true the input "red" also matches a member named Red.
	/// </summary>
	private readonly bool ignoreCase;

	public EnumToStringJsonConverter(bool ignoreCase = false)
	{
		var enumTypeInfo = typeof(TEnum);

		if(!enumTypeInfo.GetTypeInfo().IsEnum)
			throw new InvalidCastException("TEnum is not Enum type.");

		enumType = enumTypeInfo;
		this.ignoreCase = ignoreCase;
	}

	public override bool CanConvert(Type objectType)
	{
		return objectType == enumType;
	}

	public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
	{
		var value = serializer.Deserialize<string>(reader)!;
		return Enum.Parse(objectType, value, ignoreCase);
	}

	public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
	{
		if(value is null)
			throw new ArgumentNullException(nameof(value));

#pragma warning disable CA1062
		// Enum.ToString yields the member name, or the number as text for a value that has no
		// named member.
		var enumValue = value.ToString();
#pragma warning restore CA1062

		serializer.Serialize(writer, enumValue);
	}
}
