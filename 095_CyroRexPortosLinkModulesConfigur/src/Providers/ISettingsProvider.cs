using CyroRex.Portos.Link.Modules.Configuration.Models;

namespace CyroRex.Portos.Link.Modules.Configuration.Providers
{
    using Settings = CyroRex.Portos.Link.Modules.Configuration.Models.Settings;

    /// <summary>
    /// Represents an interface for loading and saving application module's settings.
    /// </summary>
    public interface ISettingsProvider
    {
        /// <summary>
        /// Loads <see cref="Settings" /> of application module.
        /// </summary>
        /// <returns></returns>
        Settings Load();

        /// <summary>
        /// Saves the specified instance of <see cref="Settings" />.
        /// </summary>
        /// <param name="settings">The settings.</param>
        void Save(Settings settings);
    }
}
