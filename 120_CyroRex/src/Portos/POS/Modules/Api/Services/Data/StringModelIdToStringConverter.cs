/*
 * Passes string model ids through unchanged as cache keys and back, throwing
 * InvalidOperationException when an id is null so that no entry is cached under a null key.
 */
namespace CyroRex.Portos.POS.Modules.Api.Services.Data
{
    internal sealed class StringModelIdToStringConverter : IModelIdToStringConverter<string>
    {
        public static readonly StringModelIdToStringConverter Instance = new();

        public string Convert(string key)
        {
            return key ?? throw new InvalidOperationException("Could not cache instance with null identifier");
        }

        public string ConvertBack(string key)
        {
            return key;
        }
    }
}
