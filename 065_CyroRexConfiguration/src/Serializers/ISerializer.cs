using System;
using System.IO;

namespace CyroRex.Configuration.Serializers
{
    /// <summary>
    /// Text serializer of <typeparamref name="T"/>.
    /// </summary>
    public interface ISerializer<T> : IDisposable
    {
        void Serialize(TextWriter writer, T value);

        T Deserialize(TextReader reader);
    }

    /// <summary>
    /// Text serializer of metadata.
    /// </summary>
    public interface IMetaSerializer : ISerializer<IMeta>
    {
    }
}
