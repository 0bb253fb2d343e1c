using System;
using System.IO;

namespace WellaLio.Configuration.Converters
{
    /// <summary>
    /// Writes a configuration object to text and reads it back.
    /// </summary>
    public interface IConverter
    {
        void Serialize(TextWriter writer, object value);

        object Deserialize(TextReader reader, Type type);
    }

    /// <summary>
    /// The typed form of <see cref="IConverter"/>.
    /// </summary>
    public interface IConverter<T>
        where T : class
    {
        void Serialize(TextWriter writer, T value);

        T Deserialize(TextReader reader);
    }
}
