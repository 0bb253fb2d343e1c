namespace CyroRex.Portos.Core.Interfaces
{
  /// <summary>
  /// Read-only view of keyed settings; values come back converted to the requested type.
  /// </summary>
  public interface IReadOnlySettings : System.Collections.Generic.IEnumerable<System.Collections.Generic.KeyValuePair<string, string>>
  {
    T GetAs<T>(string key);
    /// <summary>
    /// Returns false instead of throwing when the key cannot be read as T.
    /// </summary>
    bool TryGetAs<T>(string key, out T value);
    bool IsSet(string key);

    /// <summary>
    /// When setting is not found, or it is null, or it is empty default(T) value is returned.
    /// If you don't want to return default(T), use overload.
    /// </summary>
    T GetAsOrDefault<T>(string key);

    /// <summary>
    /// When setting is not found, or it is null, or it is empty default value is returned.
    /// </summary>
    T GetAsOrDefault<T>(string key, T defaultValue);
  }
}
