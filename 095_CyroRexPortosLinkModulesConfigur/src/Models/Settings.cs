using System;
using System.Collections;
using System.Collections.Generic;

using CyroRex.Portos.Link.Infrastructure.Services;
using CyroRex.Portos.Link.Modules.Configuration.Providers;

namespace CyroRex.Portos.Link.Modules.Configuration.Models
{
    /// <summary>
    /// Represents a implementation of <see cref="ISettings" /> that supports custom <see cref="ISettingsValueDeserializer" />
    /// and that allows settings of modules to be stored and loaded by specified <see cref="ISettingsProvider" />.
    /// </summary>
    /// <seealso cref="SettingsBase" />
    public class Settings : SettingsBase, IDictionary<string, object>
    {
        private ISettingsProvider settingsProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="Settings"/> class.
        /// </summary>
        /// <param name="settingsProvider">The settings provider.</param>
        public Settings(ISettingsProvider settingsProvider)
        {
            // Creates its own empty dictionary with the no-op deserializer, so values are returned
            // unchanged by type conversion.
            SettingsProvider = settingsProvider;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Settings"/> class.
        /// </summary>
        /// <param name="settings">The settings.</param>
        public Settings(Settings settings)
            : this(settings.SettingsProvider, settings)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Settings"/> class.
        /// </summary>
        /// <param name="settingsProvider">The settings provider.</param>
        /// <param name="baseSettings">The base settings.</param>
        public Settings(ISettingsProvider settingsProvider, SettingsBase baseSettings)
            : base(baseSettings)
        {
            SettingsProvider = settingsProvider;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="Settings" /> class.
        /// </summary>
        /// <param name="settingsProvider">The settings provider.</param>
        /// <param name="deserializer">The value deserializer.</param>
        /// <param name="settings">The settings.</param>
        public Settings(ISettingsProvider settingsProvider, ISettingsValueDeserializer deserializer, IDictionary<string, object> settings)
            : base(deserializer, settings)
        {
            SettingsProvider = settingsProvider;
        }

        private ISettingsProvider SettingsProvider
        {
            get { return settingsProvider; }
            set
            {
                // Every Settings must have a provider, because Save delegates to it.
                settingsProvider = value ?? throw new ArgumentNullException(nameof(value));
            }
        }

        public override void Save()
        {
            // The provider replaces its section with this instance and then writes the whole
            // application file.
            SettingsProvider.Save(this);
        }

        /// <summary>
        /// Creates settings of module using a factory.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="settings">The settings.</param>
        /// <param name="settingsFactory">The factory.</param>
        /// <returns></returns>
        public static T Create<T>(Settings settings, Func<Settings, T> settingsFactory) where T : Settings
        {
            // settings itself is not checked; a null is passed to the factory as is.
            if (settingsFactory == null)
                throw new ArgumentNullException(nameof(settingsFactory));

            return settingsFactory(settings);
        }
    }
}
