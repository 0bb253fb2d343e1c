using System.ComponentModel;

namespace CyroRex.Portos.Core.Models
{
    /// <summary>
    /// Provides data for the setting changing event. The change can be cancelled.
    /// </summary>
    public sealed class SettingChangingEventArgs : CancelEventArgs
    {
        /// <summary>
        /// Initializes new instance of <see cref="SettingChangingEventArgs"/>.
        /// </summary>
        /// <param name="settingKey">The key of the changing setting.</param>
        /// <param name="newValue">The new value of the setting.</param>
        public SettingChangingEventArgs(string settingKey, object newValue)
        {
            // Stored as given; null key or value is not rejected here.
            SettingKey = settingKey;
            // Insert passes the already serialized string, so handlers see the stored text form
            // rather than the original object.
            NewValue = newValue;
        }

        /// <summary>
        /// Gets the key of the changing setting.
        /// </summary>
        public string SettingKey { get; }

        /// <summary>
        /// Gets the new value of the setting.
        /// </summary>
        public object NewValue { get; }
    }
}
