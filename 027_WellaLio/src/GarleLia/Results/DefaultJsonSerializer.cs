/*
 * Fixes the JSON block serializer to UTF-8 and offers one shared instance through Instance.
 */
using BlockStorage;
using System.Text;

namespace GarleLia.Results;

internal sealed class DefaultJsonSerializer : JsonSerializer2
{
	private static readonly DefaultJsonSerializer instance = new DefaultJsonSerializer();

	public static DefaultJsonSerializer Instance => instance;

	public DefaultJsonSerializer()
		: base(System.Text.Encoding.UTF8)
	{
	}
}
