/*
 * Lets a MetaJsonConverter deserialize straight from a JSON string by wrapping it in a
 * StringReader.
 */
using System.IO;
using CommunityToolkit.Diagnostics;

namespace CyroRex.Metadata.Serialization.Json
{
    public static class MetaJsonConverterExtensions
    {
        public static Meta Deserialize(this MetaJsonConverter self, string value)
        {
            Guard.IsNotNull(self, nameof(self));
            Guard.IsNotNull(value, nameof(value));

            // The reader is disposed after the TextReader overload returns its Meta.
            using (var sr = new StringReader(value))
                return self.Deserialize(sr);
        }
    }
}
