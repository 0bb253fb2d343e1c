/*
 * Event data for ISettings.SettingChanging, carrying the affected key and the new value as an
 * object; both are stored as given, without checks.
 */
using System;

namespace CyroRex.Portos.Link.Infrastructure.Services
{
    public sealed class SettingChangingEventArgs : EventArgs
    {
        public SettingChangingEventArgs(string settingKey, object newValue)
        {
            SettingKey = settingKey;
            NewValue = newValue;
        }

        public object NewValue { get; }

        public string SettingKey { get; }
    }
}
