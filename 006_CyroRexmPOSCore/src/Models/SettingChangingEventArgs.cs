/*
 * Carries the key and proposed value of a setting write; a handler that sets the inherited Cancel
 * flag stops SettingsBase from storing the value.
 */
namespace CyroRex.mPOS.Core.Models
{
    using System.ComponentModel;

    public sealed class SettingChangingEventArgs : CancelEventArgs
    {
        public SettingChangingEventArgs(string settingKey, object newValue)
        {
            SettingKey = settingKey;
            NewValue = newValue;
        }

        public string SettingKey { get; }
        public object NewValue { get; }
    }
}
