/*
 * Turns int model ids into invariant-culture decimal strings and parses them back, through one
 * shared stateless instance, so int-keyed models fit string-keyed caches.
 */
using System.Globalization;

namespace CyroRex.Portos.POS.Modules.Api.Services.Data
{
    internal sealed class IntToStringModelIdConverter : IModelIdToStringConverter<int>
    {
        public static readonly IntToStringModelIdConverter Instance = new();

        public string Convert(int key)
        {
            return key.ToString(CultureInfo.InvariantCulture);
        }

        public int ConvertBack(string key)
        {
            return int.Parse(key);
        }
    }
}
