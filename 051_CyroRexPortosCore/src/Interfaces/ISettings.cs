/*
 * Extends the read-only settings contract with a generic Set and a key-based UnSet.
 */
namespace CyroRex.Portos.Core.Interfaces
{
  public interface ISettings : IReadOnlySettings
  {
    void Set<T>(string key, T value);
    void UnSet(string key);
  }
}
