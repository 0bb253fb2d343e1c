using Newtonsoft.Json;

namespace CyroRex.Settings.NewtonsoftJson;

/// <summary>
/// Writes an Optional as its value (null when it has none) and reads any JSON value, null
/// included, as a given value. A property missing from the JSON keeps its default, no value.
/// </summary>
public sealed class OptionalJsonConverter : JsonConverter
{
    public static readonly OptionalJsonConverter Instance = new();

    public override bool CanConvert(Type objectType) =>
        objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(Optional<>);

    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
        if (value is null)
        {
            writer.WriteNull();
            return;
        }

        var type = value.GetType();
        var hasValue = (bool)type.GetProperty(nameof(Optional<object>.HasValue))!.GetValue(value)!;
        serializer.Serialize(writer, hasValue ? type.GetProperty(nameof(Optional<object>.Value))!.GetValue(value) : null);
    }

    public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
    {
        var valueType = objectType.GetGenericArguments()[0];
        var value = serializer.Deserialize(reader, valueType);
        return Activator.CreateInstance(objectType, true, value);
    }
}
