using System;

namespace CyroRex.Expose.Net.Serialization.Converters;

/// <summary>
///     Specifies a discriminator value for JSON serialization and, optionally, the target type for serialization reference.
/// </summary>
/// <remarks>
///     This attribute can be applied multiple times to the same class to define multiple discriminator values.
/// </remarks>
/// <param name="value">Specifies a discriminator value.</param>
/// <param name="targetType">Optional. Specifies target type</param>
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
public class JsonDiscriminatorAttribute(object value, Type? targetType = null) : Attribute
{
	/// <summary>
	///     Gets the discriminator value.
	/// </summary>
	public object Value { get; } = value;

	/// <summary>
	///     Gets the target type associated with the discriminator.
	/// </summary>
	public Type? TargetType { get; } = targetType;
}
