/*
 * Lets Newtonsoft.Json read and write deferred objects. Reading loads the JSON value into a token
 * tree without binding it to a type, and writing replays the held token.
 */
using System;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.DeferredObject.Json
{
	public class DeferredJsonObjectJsonConverter : JsonConverter
	{
		public static readonly DeferredJsonObjectJsonConverter Default = new DeferredJsonObjectJsonConverter();

		/// <summary>
		/// Accepts the untyped class and interface, plus any closed IDeferredObject&lt;T&gt; or
		/// DeferredJsonObject&lt;T&gt;.
		/// </summary>
		public override bool CanConvert(Type objectType) =>
			objectType == typeof(DeferredJsonObject) || objectType == typeof(IDeferredObject) ||
			IsGenericDeferredObject(objectType, out var _);

		public override object? ReadJson(JsonReader reader, Type objectType, object? existingValue, JsonSerializer serializer)
		{
			var token = JToken.Load(reader);

			// The reading serializer is captured for later materialization. For a generic target
			// such as IDeferredObject<Foo>, the result is retyped with As(typeof(Foo)).
			var result = new DeferredJsonObject(serializer, token);
			if (IsGenericDeferredObject(objectType, out var genericArgument))
			{
				result = result.As(genericArgument);
			}

			return result;
		}

		public override void WriteJson(JsonWriter writer, object? value, JsonSerializer serializer)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}

			var deferred = (DeferredJsonObject)value;
			// The serializer's converters are handed to WriteTo so they apply while the token is
			// written.
			deferred?.Root.WriteTo(writer, serializer.Converters.ToArray());
		}

		/// <summary>
		/// Only the definitions IDeferredObject&lt;&gt; and DeferredJsonObject&lt;&gt; match, so
		/// closed types of their subclasses return false.
		/// </summary>
		private static bool IsGenericDeferredObject(Type type, [NotNullWhen(true)] out Type? genericArgument)
		{
			if (type.IsGenericType)
			{
				var genericType = type.GetGenericTypeDefinition();
				if (genericType == typeof(IDeferredObject<>) || genericType == typeof(DeferredJsonObject<>))
				{
					genericArgument = type.GetGenericArguments()[0];
					return true;
				}
			}
			genericArgument = null;
			return false;
		}
	}
}
