/*
 * Selects the JSON shape for metadata: the default layout or a flattened one.
 */
namespace CyroRex.Metadata.Serialization.Json;

public enum MetaJsonConverterFormat
{
    Default,
    Flatten
}
