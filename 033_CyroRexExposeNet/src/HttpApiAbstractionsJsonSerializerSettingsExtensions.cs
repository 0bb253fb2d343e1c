/*
 * Registers the same five Newtonsoft.Json converters on both HTTP API settings and SignalR
 * settings. They cover optional values, read-only byte memory, enums written as strings, and two
 * metadata converters set to the default format. Each method changes the settings object it is
 * given and returns that same object, so calls can be chained.
 */
using CyroRex.Expose.Net.Serialization.Converters;
using CyroRex.Metadata.Serialization.Json;
using CyroRex.Settings.NewtonsoftJson;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace CyroRex.Expose.Net;

public static class HttpApiAbstractionsJsonSerializerSettingsExtensions
{
	public static JsonSerializerSettings ConfigureApiDefaults(this JsonSerializerSettings self)
	{
		// The converters are added to the end of the list. Calling this twice on one settings
		// object therefore registers every converter twice, and Newtonsoft.Json uses the first
		// converter in the list that can handle a type.
		self.Converters.Add(OptionalJsonConverter.Instance);
		self.Converters.Add(ReadOnlyMemoryByteBase64Converter.Instance);
		self.Converters.Add(new StringEnumConverter());
		self.Converters.Add(new MetaJsonConverter(MetaJsonConverterFormat.Default));
		self.Converters.Add(new ReadOnlyMetaJsonConverter(MetaJsonConverterFormat.Default));
		return self;
	}

	public static JsonSerializerSettings ConfigureSignalrDefaults(this JsonSerializerSettings self)
	{
		self.Converters.Add(OptionalJsonConverter.Instance);
		self.Converters.Add(ReadOnlyMemoryByteBase64Converter.Instance);
		self.Converters.Add(new StringEnumConverter());
		self.Converters.Add(new MetaJsonConverter(MetaJsonConverterFormat.Default));
		self.Converters.Add(new ReadOnlyMetaJsonConverter(MetaJsonConverterFormat.Default));
		return self;
	}
}
