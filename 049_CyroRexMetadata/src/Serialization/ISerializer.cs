/*
 * Text-based serializer for T that must be disposed after use.
 */
namespace CyroRex.Metadata.Serialization;

public interface ISerializer<T> : IDisposable
{
    void Serialize(TextWriter writer, T? value);

    T? Deserialize(TextReader reader);
}
