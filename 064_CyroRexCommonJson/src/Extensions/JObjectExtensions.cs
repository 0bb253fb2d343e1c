/*
 * Extension lookups on JObject<TClass> and JObjectEx that return the property's converted value,
 * or default when the property is absent. The expression forms first turn a member expression into
 * a property name through ReflectionHelper.
 */
using CyroRex.Reflection.Helpers;

namespace CyroRex.Common.Json.Extensions;

[PublicAPI]
public static class JObjectExtensions
{
	public static TMember GetValueOrDefault<TClass, TMember>(this JObject<TClass> self, Expression<Func<TClass, TMember>> memberExpression)
	{
		var propertyName = ReflectionHelper.GetPropertyName(memberExpression);
		return self.GetValueOrDefault<TMember>(propertyName, null);
	}

	public static TMember GetValueOrDefault<TClass, TMember>(this JObject<TClass> self, Expression<Func<TClass, TMember>> memberExpression, JsonSerializer serializer)
	{
		var propertyName = ReflectionHelper.GetPropertyName(memberExpression);
		return self.GetValueOrDefault<TMember>(propertyName, serializer);
	}

	public static TMember? GetValueOrDefault<TMember>(this JObjectEx self, string propertyName)
	{
		return self.GetValueOrDefault<TMember>(propertyName, null);
	}

	public static TMember? GetValueOrDefault<TMember>(this JObjectEx self, string propertyName, JsonSerializer? serializer)
	{
		// The found flag is ignored, so a missing property and one holding a default value give
		// the same result.
		self.TryGetValue<TMember>(propertyName, out var value, serializer);
		return value;
	}
}
