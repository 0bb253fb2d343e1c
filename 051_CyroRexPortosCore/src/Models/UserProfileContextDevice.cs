/*
 * Holds a read-only copy of a device's names, description, preferences and settings for a user
 * profile context. It can be built from a Device via Create, from another
 * IUserProfileContextDevice, or from explicit values. In the first two cases, preferences and
 * settings are rewrapped in read-only types.
 */
using System;
using CyroRex.Common.Extensions;

namespace CyroRex.Portos.Core.Models
{
    public sealed class UserProfileContextDevice : IUserProfileContextDevice
    {
        /// <summary>
        /// Private, so Device instances go through Create. Unlike the value constructor, it does
        /// not reject empty names.
        /// </summary>
        private UserProfileContextDevice(Device device)
        {
            if (device == null) throw new ArgumentNullException("device");

            var preferences = device.Preferences.IfNotNull(x => new ReadOnlyDevicePreferences(x));
            var settings = device.Settings.IfNotNull(x => new ReadOnlyDeviceSettings(x));

            Name = device.Name;
            EnvName = device.EnvName;
            Description = device.Description;
            Preferences = preferences;
            Settings = settings;
        }

        /// <summary>
        /// Only this constructor requires a non-empty name and envName. Settings and preferences
        /// are stored as given.
        /// </summary>
        public UserProfileContextDevice(string name, string envName, string description, ReadOnlyDeviceSettings settings, ReadOnlyDevicePreferences preferences)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Device name can not be empty.", "name");
            if (string.IsNullOrEmpty(envName)) throw new ArgumentException("Device environment name can not be empty.", "envName");

            Name = name;
            EnvName = envName;
            Description = description;
            Settings = settings;
            Preferences = preferences;
        }

        /// <summary>
        /// Used by UserProfileContext to copy any device implementation into this concrete type.
        /// </summary>
        public UserProfileContextDevice(IUserProfileContextDevice device)
        {
            if (device == null) throw new ArgumentNullException("device");

            var preferences = device.Preferences.IfNotNull(p => new ReadOnlyDevicePreferences(p));
            var settings = device.Settings.IfNotNull(s => new ReadOnlyDeviceSettings(s));

            Name = device.Name;
            EnvName = device.EnvName;
            Description = device.Description;
            Preferences = preferences;
            Settings = settings;
        }

        public string Name { get; }
        public string EnvName { get; }
        public string Description { get; }
        public ReadOnlyDevicePreferences Preferences { get; }
        public ReadOnlyDeviceSettings Settings { get; }

        public static UserProfileContextDevice Create(Device device)
        {
            return new UserProfileContextDevice(device);
        }
    }
}
