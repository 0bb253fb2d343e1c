/*
 * Base for fluent writers, holding the JsonWriter that subclasses reach through the protected
 * Writer property.
 */
namespace CyroRex.Common.Json.Converters;

[PublicAPI]
public abstract class JsonFluentWriter
{
	private readonly JsonWriter writer;
	private readonly object document;

	public JsonFluentWriter(JsonWriter writer, object document)
	{
		this.writer = writer;
		this.document = document;
	}

	protected JsonWriter Writer => writer;
}
