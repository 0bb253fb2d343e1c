/*
 * JObject typed by TClass, so members are named by lambdas such as x => x.Name instead of by
 * strings. Each expression overload turns its expression into a property name through
 * ReflectionHelper and defers to the matching string lookup in JObjectEx.
 */
using CyroRex.Reflection.Helpers;

namespace CyroRex.Common.Json;

[PublicAPI]
public class JObject<TClass> : JObjectEx
{
	public JObject(JObject jObject)
		: base(jObject)
	{ }

	public TMember? GetValue<TMember>(Expression<Func<TClass, TMember>> memberExpression) =>
		GetValue(memberExpression, null);

	/// <summary>
	/// Throws JsonSerializationException when the property is absent, unlike GetValueOrDefault and
	/// TryGetValue.
	/// </summary>
	public TMember? GetValue<TMember>(Expression<Func<TClass, TMember>> memberExpression, JsonSerializer? serializer)
	{
		var propertyName = ReflectionHelper.GetPropertyName(memberExpression);

		return GetValue<TMember>(propertyName, serializer);
	}

	public TMember? GetValueOrDefault<TMember>(Expression<Func<TClass, TMember>> memberExpression) =>
		GetValueOrDefault(memberExpression, null);

	public TMember? GetValueOrDefault<TMember>(Expression<Func<TClass, TMember>> memberExpression, JsonSerializer? serializer)
	{
		TryGetValue(memberExpression, out var value, serializer);
		return value;
	}

	public bool TryGetValue<TMember>(Expression<Func<TClass, TMember>> memberExpression, [MaybeNullWhen(false)] out TMember value) =>
		TryGetValue(memberExpression, out value, null);

	/// <summary>
	/// A null serializer makes the conversion use ToObject's default settings.
	/// </summary>
	public bool TryGetValue<TMember>(Expression<Func<TClass, TMember>> memberExpression, [MaybeNullWhen(false)] out TMember value, JsonSerializer? serializer)
	{
		var propertyName = ReflectionHelper.GetPropertyName(memberExpression);

		return TryGetValue(propertyName, out value, serializer);
	}
}
