/*
 * Produces JSON-backed deferred objects that share one serializer. It exposes JSON-specific
 * methods publicly and maps the interface's string methods onto the JSON parsers.
 */
using System;
using CommunityToolkit.Diagnostics;
using Newtonsoft.Json;

namespace CyroRex.DeferredObject.Json
{
	public class DeferredJsonObjectFactory : IDeferredObjectFactory
	{
		public DeferredJsonObjectFactory(JsonSerializerSettings serializerSettings)
		{
			Guard.IsNotNull(serializerSettings);
			Serializer = JsonSerializer.Create(serializerSettings);
		}
		/// <summary>
		/// Used by AddDeferredJson, which builds the serializer and adds the deferred converter
		/// itself. The instance is stored as given.
		/// </summary>
		internal DeferredJsonObjectFactory(JsonSerializer jsonSerializer)
		{
			Guard.IsNotNull(jsonSerializer);
			Serializer = jsonSerializer;
		}

		/// <summary>
		/// Passed to every DeferredJsonObject creation call, so all results use the same settings
		/// and converters.
		/// </summary>
		protected JsonSerializer Serializer { get; }

		public DeferredJsonObject FromObject(object obj) => DeferredJsonObject.FromObject(obj, Serializer);
		public DeferredJsonObject FromObject(object obj, Type targetType) => DeferredJsonObject.FromObject(obj, targetType, Serializer);
		public DeferredJsonObject FromJson(string value) => DeferredJsonObject.FromJson(value, Serializer);
		public DeferredJsonObject FromJson(string value, Type targetType) => DeferredJsonObject.FromJson(value, targetType, Serializer);

		IDeferredObject IDeferredObjectFactory.FromObject(object obj) => FromObject(obj);
		IDeferredObject IDeferredObjectFactory.FromObject(object obj, Type targetType) => FromObject(obj, targetType);
		/// <summary>
		/// The string is always parsed as JSON.
		/// </summary>
		IDeferredObject IDeferredObjectFactory.FromString(string value) => FromJson(value);
		IDeferredObject IDeferredObjectFactory.FromString(string value, Type targetType) => FromJson(value, targetType);
	}
}
