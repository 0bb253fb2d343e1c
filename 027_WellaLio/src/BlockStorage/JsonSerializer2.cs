/*
 * Turns a value into compact JSON with Newtonsoft.Json and then into bytes in the encoding given
 * at construction, and reverses both steps when reading. Both directions use the same default
 * settings object, and subclasses can override Formatting to change the JSON layout.
 */
using CollectionExtensions;
using Messages;
using Newtonsoft.Json;
using System;
using System.Text;

namespace BlockStorage;

internal class JsonSerializer2 : BlockSource
{
	private readonly JsonSerializerSettings serializerSettings;

	private readonly Encoding encoding;

	protected virtual Formatting Formatting => Formatting.None;

	protected JsonSerializerSettings SerializerSettings => serializerSettings;

	protected Encoding Encoding => encoding;

	public JsonSerializer2(Encoding encoding)
	{
		serializerSettings = new JsonSerializerSettings();
		// A null encoding fails here, at construction, so Serialize and Deserialize always have an
		// encoding to use.
		this.encoding = encoding ?? throw new global::System.ArgumentNullException(Strings.cm());
	}

	public byte[] Serialize<T>(T value)
	{
		string json = global::Newtonsoft.Json.JsonConvert.SerializeObject((object)value, Formatting, SerializerSettings);
		return Encoding.GetBytes(json);
	}

	public T Deserialize<T>(byte[] value)
	{
		return global::Newtonsoft.Json.JsonConvert.DeserializeObject<T>(Encoding.GetString(value), SerializerSettings);
	}
}
