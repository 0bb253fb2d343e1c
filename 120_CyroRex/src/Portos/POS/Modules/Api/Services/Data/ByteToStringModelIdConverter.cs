/*
 * Turns byte model ids into invariant-culture decimal strings and parses them back, through one
 * shared stateless instance, so byte-keyed models fit string-keyed caches.
 */
using System.Globalization;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data
{
    internal sealed class ByteToStringModelIdConverter : IModelIdToStringConverter<byte>
    {
        public static readonly ByteToStringModelIdConverter Instance = new();

        public string Convert(byte key)
        {
            return key.ToString(CultureInfo.InvariantCulture);
        }

        public byte ConvertBack(string key)
        {
            return byte.Parse(key);
        }
    }
}
