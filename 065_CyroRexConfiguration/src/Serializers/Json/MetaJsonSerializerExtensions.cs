using System.IO;

namespace CyroRex.Configuration.Serializers.Json
{
    /// <summary>
    /// <see cref="MetaJsonSerializer"/> extension methods.
    /// </summary>
    public static class MetaJsonSerializerExtensions
    {
        /// <summary>
        /// Deserializes a string value.
        /// </summary>
        /// <param name="serializer">The serializer instance.</param>
        /// <param name="value">A value to deserialize.</param>
        /// <returns>A <see cref="IMeta"/>.</returns>
        public static IMeta Deserialize(this MetaJsonSerializer serializer, string value)
        {
            // The reader is disposed when this method returns, so the serializer must finish
            // reading before returning rather than deferring the read.
            using var reader = new StringReader(value);
            return serializer.Deserialize(reader);
        }
    }
}
