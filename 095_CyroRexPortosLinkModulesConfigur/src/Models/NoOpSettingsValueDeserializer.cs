using System;

namespace CyroRex.Portos.Link.Modules.Configuration.Models
{
    /// <summary>
    /// Represents an instance of <see cref="ISettingsValueDeserializer"/> that
    /// returns values unchanged.
    /// </summary>
    /// <seealso cref="ISettingsValueDeserializer" />
    internal sealed class NoOpSettingsValueDeserializer : ISettingsValueDeserializer
    {
        /// <summary>
        /// Returns the value unchanged.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <param name="type">The type.</param>
        /// <returns></returns>
        public object Deserialize(object value, Type type)
        {
            // Used when no YAML conversion is needed; the cast in GetAs then fails unless the
            // stored value already has the requested type.
            return value;
        }
    }
}
