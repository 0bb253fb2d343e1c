/*
 * Read access to settings keyed by string, with typed retrieval, a try form, an existence check
 * and default-value forms. Enumerating the settings yields pairs of key and string value.
 */
namespace CyroRex.mPOS.Core.Interfaces
{
    public interface IReadOnlySettings : System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>>
    {
        T GetAs<T>(string key);
        bool TryGetAs<T>(string key, out T value);
        bool IsSet(string key);
        T GetAsOrDefault<T>(string key);
        T GetAsOrDefault<T>(string key, T defaultValue);
    }
}
