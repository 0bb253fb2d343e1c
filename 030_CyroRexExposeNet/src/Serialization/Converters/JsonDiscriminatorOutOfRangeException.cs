using System;
using Newtonsoft.Json;

namespace CyroRex.Expose.Net.Serialization.Converters;

/// <summary>
///     Exception thrown when the discriminator value is out of range.
/// </summary>
/// <seealso cref="JsonSerializationException" />
public class JsonDiscriminatorOutOfRangeException(Type discriminatorType, object? discriminatorValue)
	: JsonSerializationException(GetDefaultMessage(discriminatorType, discriminatorValue))
{
	/// <summary>
	///     Gets the type of the discriminator.
	/// </summary>
	/// <value>
	///     The type of the discriminator.
	/// </value>
	public Type DiscriminatorType { get; } = discriminatorType;

	/// <summary>
	///     Gets the discriminator value that caused the error.
	/// </summary>
	public object? DiscriminatorValue { get; } = discriminatorValue;

	/// <summary>
	/// The value is formatted through string interpolation, so a null value appears as empty quotes
	/// in the message.
	/// </summary>
	private static string GetDefaultMessage(Type discriminatorType, object? discriminatorValue) =>
		$"Unknown discriminator value '{discriminatorValue}' for type {discriminatorType.Name}";
}
