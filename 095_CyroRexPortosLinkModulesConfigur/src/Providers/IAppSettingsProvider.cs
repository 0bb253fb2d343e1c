using CyroRex.Portos.Link.Infrastructure;
using CyroRex.Portos.Link.Modules.Configuration.Models;

namespace CyroRex.Portos.Link.Modules.Configuration.Providers
{
    /// <summary>
    /// Represents an interface for loading and saving application settings.
    /// </summary>
    public interface IAppSettingsProvider
    {
        /// <summary>
        /// Loads instance of <see cref="IAppSettings" />.
        /// </summary>
        IAppSettings Load();

        /// <summary>
        /// Saves the specified instance of <see cref="IAppSettings" />.
        /// </summary>
        /// <param name="settings">The settings.</param>
        void Save(IAppSettings settings);
    }
}
