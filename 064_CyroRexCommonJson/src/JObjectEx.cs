/*
 * JObject with string-keyed lookups that convert a property's token to TMember in one step. The
 * conversion uses ToObject with the given serializer, or default settings when it is null.
 * GetValue throws on a missing property, GetValueOrDefault returns default, and TryGetValue
 * reports false.
 */
namespace CyroRex.Common.Json;

[PublicAPI]
public class JObjectEx : JObject
{
	public JObjectEx(JObject jObject)
		: base(jObject)
	{ }

	public TMember? GetValue<TMember>(string propertyName) =>
		GetValue<TMember>(propertyName, null);

	public TMember? GetValue<TMember>(string propertyName, JsonSerializer? serializer)
	{
		if(TryGetValue<TMember>(propertyName, out var value, serializer))
			return value;

		throw new JsonSerializationException($"Member '{propertyName}' not found.");
	}

	/// <summary>
	/// Example: on {"id": 5}, GetValueOrDefault&lt;int&gt;("x") returns 0, while
	/// GetValue&lt;int&gt;("x") throws.
	/// </summary>
	public TMember? GetValueOrDefault<TMember>(string propertyName) =>
		GetValueOrDefault<TMember>(propertyName, null);

	public TMember? GetValueOrDefault<TMember>(string propertyName, JsonSerializer? serializer)
	{
		TryGetValue<TMember>(propertyName, out var value, serializer);
		return value;
	}

	public bool TryGetValue<TMember>(string propertyName, [MaybeNullWhen(false)] out TMember? value) =>
		TryGetValue(propertyName, out value, null);

	[SuppressMessage("ReSharper", "HeapView.BoxingAllocation")]
	public bool TryGetValue<TMember>(string propertyName, [MaybeNullWhen(false)] out TMember? value, JsonSerializer? serializer)
	{
		// With no type to infer from out var, this calls JObject's own non-generic TryGetValue,
		// which yields the raw token.
		var found = TryGetValue(propertyName, out var token);
		if(found)
		{
			value = TokenToObject<TMember>(token!, serializer);
			return found;
		}

		value = default;
		return found;
	}

	private static TMember? TokenToObject<TMember>(JToken token, JsonSerializer? serializer = null)
	{
		return serializer is not null ? token.ToObject<TMember>(serializer) : token.ToObject<TMember>();
	}
}
