/*
 * Writes one JSON object for a TClass instance through a chained API. Start opens the object, each
 * WriteMember writes a property name and its value through the given serializer, and End closes
 * it, so calls must come in that order on one JsonWriter. Overloads that take an expression read
 * the value from the document through a compiled getter, cached by member name.
 */
using System.Collections.Generic;
using System.Reflection;
using CyroRex.Reflection.Helpers;

namespace CyroRex.Common.Json.Converters;

[PublicAPI]
public sealed class JsonFluentObjectWriter<TClass> : JsonFluentWriter
{
	private readonly TClass document;
	private readonly JsonSerializer serializer;

	/// <summary>
	/// Static fields of a generic class exist once per closed type, so each TClass has its own
	/// cache and lock, shared by all its writers.
	/// </summary>
	private static readonly object memberGetterCacheLocker;
	private static readonly IDictionary<string, Func<object?, object?>> memberGetterCache;

	static JsonFluentObjectWriter()
	{
		memberGetterCacheLocker  = new object();
		memberGetterCache        = new Dictionary<string, Func<object?, object?>>();
	}

	public JsonFluentObjectWriter(JsonWriter writer, JsonSerializer serializer, TClass document)
		: base(writer, document!)
	{
		this.document = document;
		this.serializer = serializer;
	}

	public JsonFluentObjectWriter<TClass> Start()
	{
		Writer.WriteStartObject();
		return this;
	}

	public JsonFluentObjectWriter<TClass> WriteMember<TMember>(Expression<Func<TClass, TMember>> memberExpression)
	{
		var memberInfo  = ReflectionHelper.GetPropertyOrFieldInfo(memberExpression);
		var memberName  = memberInfo.Name;
		// Example: for x => x.Id on a document whose Id is 5, this reads 5 and the next call
		// writes "Id": 5.
		var memberValue = GetMemberValue<TMember>(document, memberName, memberInfo);

		WriteMember(memberName, memberValue);

		return this;
	}

	/// <summary>
	/// Reads the value from the member the expression names but writes it under the given
	/// memberName.
	/// </summary>
	public JsonFluentObjectWriter<TClass> WriteMember<TMember>(string memberName, Expression<Func<TClass, TMember>> memberExpression)
	{
		var memberInfo  = ReflectionHelper.GetPropertyOrFieldInfo(memberExpression);
		var memberValue = GetMemberValue<TMember>(document, memberInfo.Name, memberInfo);

		WriteMember(memberName, memberValue);

		return this;
	}

	public JsonFluentObjectWriter<TClass> WriteMember<TMember>(string memberName, TMember? memberValue)
	{
		Writer.WritePropertyName(memberName);
		serializer.Serialize(Writer, memberValue);

		return this;
	}

	public void End()
	{
		Writer.WriteEndObject();
	}

	public static JsonFluentObjectWriter<TClass> Start(JsonWriter jsonWriter, JsonSerializer serializer, TClass obj)
	{
		var objectWriter = new JsonFluentObjectWriter<TClass>(jsonWriter, serializer, obj);
		objectWriter.Start();
		return objectWriter;
	}

	private TMember? GetMemberValue<TMember>(TClass obj, string memberName, MemberInfo member)
	{
		var getter = GetGetter(memberName, member);
		return (TMember?)getter(obj);
	}

	private Func<object?, object?> GetGetter(string memberName, MemberInfo member)
	{
		lock(memberGetterCacheLocker)
		{
			// The first request for a name compiles a getter; later writers of the same TClass
			// reuse it.
			if(!memberGetterCache.TryGetValue(memberName, out var getter))
			{
				getter = CreateGetter(member);

				memberGetterCache.Add(memberName, getter);
			}

			return getter;
		}
	}

	private static Func<object?, object?> CreateGetter(MemberInfo member)
	{
		if(member is PropertyInfo { GetMethod: null } property)
			throw new MissingMemberException($"The property '{property.PropertyType.FullName} {property.Name}' of class '{property.DeclaringType!.FullName}' has no 'get' accessor.");

		var instance    = Expression.Parameter(typeof(object), "obj");

		// Builds obj => (object)((DeclaringType)obj).member, so value-type members come back boxed
		// and are unboxed by the cast in GetMemberValue.
		var memberExpression = Expression.Lambda<Func<object?, object?>>(
			Expression.Convert(
				Expression.MakeMemberAccess(
					Expression.Convert(instance, member.DeclaringType!),
					member
				),
				typeof(object)
			),
			instance
		);

		return memberExpression.Compile();
	}
}
