using System;
using System.Collections.Generic;

namespace CyroRex.Portos.Link.Modules.Configuration.Models
{
    /// <summary>
    /// Represents an implementation of <see cref="ObjectSettingsBase" /> that supports custom <see cref="ISettingsValueDeserializer" />.
    /// </summary>
    /// <seealso cref="ObjectSettingsBase" />
    public abstract class SettingsBase : ObjectSettingsBase
    {
        /// <summary>
        /// Default constructor uses the no-op deserializer, so values come back unchanged.
        /// </summary>
        public SettingsBase()
            : this(new NoOpSettingsValueDeserializer(), new Dictionary<string, object>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsBase"/> class.
        /// </summary>
        /// <param name="baseSettings">The base settings.</param>
        public SettingsBase(SettingsBase baseSettings)
            : this(baseSettings.Deserializer, baseSettings.Items)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="SettingsBase" /> class.
        /// </summary>
        /// <param name="deserializer">The value deserializer.</param>
        /// <param name="settings">The settings.</param>
        public SettingsBase(ISettingsValueDeserializer deserializer, IDictionary<string, object> settings)
            : base(settings)
        {
            // The deserializer is required because every Get call goes through it.
            Deserializer = deserializer ?? throw new ArgumentNullException(nameof(deserializer));
        }

        protected ISettingsValueDeserializer Deserializer { get; }

        protected override object Deserialize(object value, Type type)
        {
            return Deserializer.Deserialize(value, type);
        }

        protected sealed override object Serialize(object value)
        {
            // Sealed identity: values are kept in memory as given and encoded only by the YAML
            // serializer on Save.
            return value;
        }
    }
}
