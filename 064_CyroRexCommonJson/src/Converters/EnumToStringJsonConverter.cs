/*
 * Non-generic form of the enum converter. It claims every enum type and parses with the objectType
 * the serializer passes in, so one instance serves all enums.
 */
using System.Reflection;

namespace CyroRex.Common.Json.Converters;

[PublicAPI]
public class EnumToStringJsonConverter : JsonConverter
{
	private readonly bool ignoreCase;

	public EnumToStringJsonConverter(bool ignoreCase = false)
	{
		this.ignoreCase = ignoreCase;
	}

	public override bool CanConvert(Type objectType)
	{
		// A nullable enum type is not itself an enum type, so it is not claimed here.
		return objectType.GetTypeInfo().IsEnum;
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
		var enumValue = value.ToString();
#pragma warning restore CA1062

		serializer.Serialize(writer, enumValue);
	}
}
