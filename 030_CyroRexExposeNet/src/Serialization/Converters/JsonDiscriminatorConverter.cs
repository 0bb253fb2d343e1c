using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace CyroRex.Expose.Net.Serialization.Converters;

/// <summary>
///     Specifies the name of the discriminator property in JSON when polymorphic serialization is used.
/// </summary>
/// <remarks>
///     This attribute is used alongside the <see cref="JsonDiscriminatorAttribute" /> to determine how
///     derived classes are serialized and deserialized.
/// </remarks>
[AttributeUsage(AttributeTargets.Class, Inherited = true, AllowMultiple = false)]
public class JsonDiscriminatorPropertyAttribute(string propertyName) : Attribute
{
	/// <summary>
	///     Gets the name of the discriminator property in JSON when polymorphic serialization is used.
	/// </summary>
	public string PropertyName { get; } = propertyName;
}

/// <summary>
///     Provides polymorphic JSON converter based on a discriminator property.
/// </summary>
/// <remarks>
///     <para>
///         This converter can be used for serialization and deserialization of object hierarchies where
///         discriminator is specified in (i.e. as discriminator property).
///     </para>
///     <para>
///         Concrete types to resolve are specified using <see cref="JsonDiscriminatorAttribute" /> and
///         <see cref="JsonDiscriminatorPropertyAttribute" /> class attributes.
///     </para>
///     <para>
///         The discriminator property (e.g. "discriminator") is specified by the
///         <see cref="JsonDiscriminatorPropertyAttribute" /> attribute on a root (base) class. Default discriminator
///         property
///         name is <c>$type</c>.
///     </para>
///     <para>
///         Discriminator property value (e.g. 'discriminatorValue') is specified by the <see cref="JsonDiscriminatorAttribute" />
///         attribute on the concrete type (class). Multiple instances of the <see cref="JsonDiscriminatorAttribute" />
///         attribute can be applied to the same class, allowing it to be associated with different discriminator values.
///         Discriminator converter handles all concrete types implicitly. In the case of multiple discriminator attributes,
///         the discriminator with <see cref="JsonDiscriminatorAttribute.TargetType" /> will be returned and
///         used for serialization when it is referenced during Json serialization/deserialization.
///     </para>
///     <para>
///         Assume the following class declaration:
///         <code language="cs">
/// 		[JsonDiscriminatorProperty("type")]
/// 	    class DiscriminatorValuesBase
/// 		{ }
/// 
/// 		[JsonDiscriminator("foo")]
/// 	    class Foo : DiscriminatorValuesBase
/// 	    {
/// 	        public string X { get; set; }
/// 	    }
/// 
///         [JsonDiscriminator("bar", typeof(Bar))]
///         [JsonDiscriminator("baz", typeof(Baz))]
///         class BarBaz : DiscriminatorValuesBase
///         {
///             public string X { get; set; }
///         }
/// 
///         // In this case, Bar will be returned for serialization
/// 		// Baz is a 'hidden' type, but you [i.e. deserializer]
///         // can get instance of type Baz by specifying 'baz' as a
///         // discriminator value
///         </code>
///         Converter instance is specified as the <see cref="JsonConverterAttribute"/> on base class
///         (in fact, it can be set on any base class in hierarchy):
///         <code language="cs">
/// 		[JsonConverter(typeof(JsonDiscriminatorConverter))]
/// 		[JsonDiscriminatorProperty("discriminator")]
///         class Value 
/// 		{
/// 			//...
/// 		}
/// 
/// 		[JsonDiscriminator("foo")]
/// 		class Foo : Value
/// 		{
/// 			//...
/// 		}
///         </code>
///     </para>
/// </remarks>
public class JsonDiscriminatorConverter : JsonConverter
{
	/// <summary>
	/// Per-thread flags, one per direction, let the converter step aside for exactly one nested
	/// call so the serializer's default contract handles the object instead of recursing back into
	/// this converter.
	/// </summary>
	private readonly ThreadLocal<bool> _isInRead = new();
	private readonly ThreadLocal<bool> _isInWrite = new();

	/// <summary>
	///     Initializes a new instance of the <see cref="JsonDiscriminatorConverter" /> class.
	/// </summary>
	public JsonDiscriminatorConverter()
	{
	}

	/// <summary>
	///     Initializes a new instance of the <see cref="JsonDiscriminatorConverter" /> class with a default discriminator
	///     value.
	/// </summary>
	/// <param name="defaultDiscriminatorValue">
	///     The default discriminator value to be used when the discriminator value is not provided.
	/// </param>
	public JsonDiscriminatorConverter(object defaultDiscriminatorValue)
	{
		// Stored with a separate flag so that null can itself be a valid default discriminator
		// value.
		DefaultDiscriminatorValue = defaultDiscriminatorValue;
		HasDefaultDiscriminatorValue = true;
	}

	/// <inheritdoc />
	public override bool CanConvert(Type objectType) => objectType is { IsAbstract: true, IsClass: true };

	/// <summary>
	///     Gets the default discriminator value.
	/// </summary>
	protected object? DefaultDiscriminatorValue { get; }

	/// <summary>
	///     Gets a value indicating whether the discriminator value is specified.
	/// </summary>
	protected bool HasDefaultDiscriminatorValue { get; }

	/// <inheritdoc />
	public override bool CanRead => !IsInReadAndReset();

	/// <inheritdoc />
	public override bool CanWrite => !IsInWriteAndReset();

	/// <summary>
	/// Consumes the flag: the first CanRead check after it is set reports false, and every later
	/// check on the same thread sees the converter as active again, so nested abstract members
	/// still get converted.
	/// </summary>
	private bool IsInReadAndReset()
	{
		if (!_isInRead.Value)
			return false;

		_isInRead.Value = false;
		return true;
	}

	private bool IsInWriteAndReset()
	{
		if (!_isInWrite.Value)
			return false;

		_isInWrite.Value = false;
		return true;
	}

	/// <inheritdoc />
	public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue,
		JsonSerializer serializer)
	{
		// The whole object is buffered because the discriminator may appear after other
		// properties, and the buffered token is replayed to the concrete type below.
		if (reader.TokenType == JsonToken.Null)
			return null;
		var jObject = JObject.Load(reader);
		var discriminatorPropertyName = GetDiscriminatorPropertyName(objectType);
		// The discriminator is typed from the member on the base type with that exact name,
		// falling back to string, so numeric or enum discriminators compare equal to the attribute
		// values in the cache.
		var discriminatorPropertyType = GetDiscriminatorPropertyType(objectType, discriminatorPropertyName);
		var contract = serializer.ContractResolver.ResolveContract(objectType);

		// A contract property whose underlying member has the discriminator name may be renamed in
		// JSON (for example by a naming strategy), so its JSON name is used for the lookup.
		var property = (contract as JsonObjectContract)?.Properties
			.FirstOrDefault(p => p.UnderlyingName == discriminatorPropertyName);

		var propertyName = property?.PropertyName ?? discriminatorPropertyName;


		// Fall back to a case-insensitive lookup of the discriminator property
		var discriminatorValueToken = jObject[propertyName];
		if (discriminatorValueToken is null)
			jObject.TryGetValue(propertyName, StringComparison.OrdinalIgnoreCase, out discriminatorValueToken);

		object? discriminatorValue;
		if (discriminatorValueToken is null)
		{
			if (HasDefaultDiscriminatorValue)
			{
				// A null default skips the type check and is passed on as the discriminator value.
				if (DefaultDiscriminatorValue?.GetType().IsAssignableTo(discriminatorPropertyType) is false)
					throw new JsonSerializationException("Invalid default discriminator value");
				discriminatorValue = DefaultDiscriminatorValue;
			}
			else
			{
				throw new JsonSerializationException($"Missing discriminator property '{propertyName}' in JSON");
			}
		}
		else
		{
			discriminatorValue = discriminatorValueToken.ToObject(discriminatorPropertyType);
		}
		
		// When the value maps to no type, a non-abstract base is deserialized as itself; an
		// abstract base cannot be created, so it throws.
		var concreteType = GetConcreteType(objectType, discriminatorValue);
		if (concreteType is null)
		{
			if (!objectType.IsAbstract)
			{
				concreteType = objectType;
			}
			else
			{
				throw new JsonDiscriminatorOutOfRangeException(objectType, discriminatorValue);
			}
		}

		// At this point, concreteType is guaranteed to be non-null.
		if (objectType == concreteType)
			_isInRead.Value = true;

		// Setting the flag only when the concrete type equals the requested type avoids infinite
		// recursion; for a different concrete type this converter is not picked again because
		// CanConvert only accepts abstract classes.
		try
		{
			using var jReader = jObject.CreateReader();
			return serializer.Deserialize(jReader, concreteType)!;
		}
		finally
		{
			// Cleared in finally so an exception or an unconsumed flag cannot disable the
			// converter for the next read on this thread.
			_isInRead.Value = false;
		}
	}

	/// <inheritdoc />
	public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
	{
		if (value == null)
		{
			writer.WriteNull();
			return;
		}

		var type = value.GetType();
		var discriminatorPropertyName = GetDiscriminatorPropertyName(type);
		var contract = serializer.ContractResolver.ResolveContract(type);

		var property = (contract as JsonObjectContract)?.Properties
			.FirstOrDefault(p => p.UnderlyingName == discriminatorPropertyName);

		var propertyName = property?.PropertyName ?? discriminatorPropertyName;

		// Only the first JsonDiscriminatorAttribute on the runtime type is written, so on a class
		// with several attributes the first declared value is what appears in JSON.
		var discriminatorValueExists = TryGetDiscriminatorValue(type, out var discriminatorValue);

		// Disables this converter for the FromObject call on the same value, which would otherwise
		// re-enter WriteJson and recurse.
		_isInWrite.Value = true;
		JObject jsonObject;
		try
		{
			jsonObject = JObject.FromObject(value, serializer);
		}
		finally
		{
			_isInWrite.Value = false;
		}

		if (discriminatorValueExists)
		{
			// Written after serialization so it overwrites any member of the same name already
			// serialized.
			jsonObject[propertyName] = discriminatorValue is null
				? JValue.CreateNull()
				: JToken.FromObject(discriminatorValue);
		}

		
		jsonObject.WriteTo(writer);
	}

	private static object GetDiscriminatorValue(Type type)
	{
		if (!TryGetDiscriminatorValue(type, out var value))
			throw new JsonSerializationException("No JsonDiscriminatorAttribute found on " + type.Name);
		return value!;
	}

	private static bool TryGetDiscriminatorValue(Type type, out object? value)
	{
		// Inherited attributes are included here, unlike the declaration, so a derived class
		// without its own attribute writes its base class's value.
		var attribute = type.GetCustomAttributes<JsonDiscriminatorAttribute>().FirstOrDefault();
		value = attribute?.Value;
		return attribute is not null;
	}

	private static string GetDiscriminatorPropertyName(Type baseType)
	{
		// Check and insert are not atomic; two threads may both compute the name, but they produce
		// the same value, so the last write is harmless.
		if (DiscriminatorPropertyCache.TryGetValue(baseType, out var discriminatorPropertyName))
			return discriminatorPropertyName;

		var propertyAttribute = baseType.GetCustomAttribute<JsonDiscriminatorPropertyAttribute>();
		// Looked up with inheritance, so a subclass picks up the name declared on its base.
		discriminatorPropertyName = propertyAttribute?.PropertyName ?? "$type";
		DiscriminatorPropertyCache[baseType] = discriminatorPropertyName;

		return discriminatorPropertyName;
	}

	private static Type GetDiscriminatorPropertyType(Type baseType, string propertyName)
	{
		var member = baseType.GetMembers()
			.FirstOrDefault(p => p.Name.Equals(propertyName, StringComparison.Ordinal));

		return member switch
		{
			PropertyInfo { PropertyType: var type } => type,
			FieldInfo { FieldType: var type } => type,
			_ => typeof(string)
		};
	}

	#region discriminator

	/// <summary>
	/// Per base type, maps discriminator value to concrete type. NullableObject wraps the key so a
	/// null discriminator value can be looked up.
	/// </summary>
	private static readonly ConcurrentDictionary<Type, ConcurrentDictionary<NullableObject<object>, Type>> Cache = new();

	private static readonly ConcurrentDictionary<Type, string> DiscriminatorPropertyCache = new();

	private static Type? GetConcreteType(Type baseType, object? discriminatorValue)
	{
		if (!Cache.TryGetValue(baseType, out var discriminatorValueToType))
		{
			discriminatorValueToType = new();

			// In cases when multiple discriminator values are specified for the same type,
			// we need to make sure that the type with specified target type is returned
			// So warm up the cache with target types first
			var discriminatorsWithTargets = baseType.GetCustomAttributes<JsonDiscriminatorAttribute>();
			// Attributes on the base that carry a TargetType map their value to that type, which
			// may differ from the class carrying the attribute.
			foreach (var discriminator in discriminatorsWithTargets)
			{
				if (discriminator.TargetType is not null)
				{
					discriminatorValueToType[discriminator.Value] = discriminator.TargetType;
				}
			}
			
			var assembly = baseType.Assembly;
			// Only the base type's own assembly is scanned, so derived types declared in other
			// assemblies are never resolved.
			var concreteTypes = assembly.GetTypes()
				.Where(t => baseType.IsAssignableFrom(t) && !t.IsAbstract);
			foreach (var type in concreteTypes)
			{
				var discriminators = type.GetCustomAttributes<JsonDiscriminatorAttribute>();
				foreach (var discriminator in discriminators)
				{
					// An attribute's target type takes precedence over the declaring type; when
					// two types declare the same value, the type enumerated last wins.
					discriminatorValueToType[discriminator.Value] = discriminator.TargetType ?? type;
				}
			}

			Cache[baseType] = discriminatorValueToType;
		}

		return discriminatorValueToType.GetValueOrDefault(discriminatorValue);
	}

	#endregion
}
