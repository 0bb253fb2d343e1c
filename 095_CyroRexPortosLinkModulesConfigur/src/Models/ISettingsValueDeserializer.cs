using System;

namespace CyroRex.Portos.Link.Modules.Configuration.Models
{
    /// <summary>
    /// Represents an interface for deserializing encoded values.
    /// </summary>
    public interface ISettingsValueDeserializer
    {
        /// <summary>
        /// Deserializes the encoded value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="type">The type.</param>
        object Deserialize(object value, Type type);
    }
}
