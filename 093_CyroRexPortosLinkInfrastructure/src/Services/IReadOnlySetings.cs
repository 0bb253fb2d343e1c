namespace CyroRex.Portos.Link.Infrastructure.Services
{
    public interface IReadOnlySetings
    {
        /// <summary>
        /// Gets the setting value for the specified key, or throws exception.
        /// </summary>
        /// <typeparam name="T">Type of the setting</typeparam>
        /// <param name="key">The key of the setting to return.</param>
        /// <returns>A value of the specified setting.</returns>
        T GetAs<T>(string key);

        /// <summary>
        /// Returns default(T) when the key is absent.
        /// </summary>
        T GetAsOrDefault<T>(string key);

        T GetAsOrDefault<T>(string key, T defaultValue);

        /// <summary>
        /// True when the key has a stored value.
        /// </summary>
        bool IsSet(string key);
    }
}
