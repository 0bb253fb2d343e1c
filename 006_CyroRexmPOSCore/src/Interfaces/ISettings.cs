/*
 * Adds typed Set and key removal through UnSet to the read-only settings contract.
 */
namespace CyroRex.mPOS.Core.Interfaces
{
    public interface ISettings : IReadOnlySettings
    {
        void Set<T>(string key, T value);
        void UnSet(string key);
    }
}
