using Newtonsoft.Json;
using CyroRex.WebSockets;
using System;

namespace WellaLio.API.Expose;

/// <summary>
/// Defines a <see cref="Newtonsoft.Json"/> serializer for <see cref="RetryPolicy"/>.
/// </summary>
public class RetryPolicyJsonConverter : JsonConverter
{
    /// <inheritdoc cref="RetryPolicyJsonConverter" />
    public RetryPolicyJsonConverter(RetryPolicySerializationFormat format)
        : this(new RetryPolicySerializerOptions { Format = format })
    {
    }

    /// <inheritdoc cref="RetryPolicyJsonConverter" />
    public RetryPolicyJsonConverter(RetryPolicySerializerOptions options)
    {
        // The serializer is built once from the options and reused for every read and write.
        Serializer = new(options);
    }


    /// <summary>
    /// Gets the serializer used by this object.
    /// </summary>
    protected RetryPolicySerializer Serializer { get; }


    /// <summary>
    /// Gets the default converter.
    /// </summary>
    public static readonly RetryPolicyJsonConverter Default = new(new RetryPolicySerializerOptions()
    {
        Format = RetryPolicySerializationFormat.Full, FormatProvider = System.Globalization.CultureInfo.InvariantCulture,
    });


    /// <inheritdoc/>
    public override bool CanConvert(Type objectType)
    {
        // Derived policy types are handled as well as the base type.
        return objectType.IsAssignableTo(typeof(RetryPolicy));
    }

    /// <inheritdoc/>
    public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
    {
        // A JSON null maps to null and is not treated as an error.
        if (reader.TokenType == JsonToken.Null)
        {
            return null;    // Allow nulls
        }

        // Policies are stored as JSON strings, so any other token, such as an object or a number,
        // is rejected below.
        if (reader.Value is string inputString)
        {
            return Serializer.Deserialize(inputString);
        }

        throw new JsonSerializationException($"Unexpected token type '{reader.TokenType}'.");
    }

    /// <inheritdoc/>
    public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
    {
        if (value is null)
        {
            writer.WriteNull();     // Allow nulls
            return;
        }

        // A value of the wrong type and a failed serialization raise the same exception, so
        // callers cannot tell them apart.
        if (value is not RetryPolicy retryPolicy
            || !Serializer.TrySerialize(retryPolicy, out string? outputString))
        {
            throw new ArgumentException($"Unable to serialize '{nameof(RetryPolicy)}'.");
        }

        // Serialize the object as a string.
        writer.WriteValue(outputString);
    }
}
