/*
 * Moves a device profile between its transfer form and UserProfileContextDevice. The DTO holds
 * preferences and settings as plain string dictionaries, and ToModel passes them through the
 * internal UserProfileContextDeviceData, which wraps each one in its read-only type before the
 * model is built from it. Create reverses this by copying each read-only collection back into a
 * new dictionary.
 */
using System;
using System.Collections.Generic;

using CyroRex.Common.Extensions;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    /// <summary>
    /// Internal implementation of the device interface, used only to hand data to the
    /// UserProfileContextDevice constructor.
    /// </summary>
    internal class UserProfileContextDeviceData : IUserProfileContextDevice
    {
        public string Name { get; set; }
        public string EnvName { get; set; }
        public string Description { get; set; }
        public ReadOnlyDevicePreferences? Preferences { get; set; }
        public ReadOnlyDeviceSettings? Settings { get; set; }

        internal UserProfileContextDeviceData()
        {
        }

        /// <summary>
        /// A null dictionary stays null; a present one is wrapped, so an empty dictionary still
        /// yields an empty read-only collection.
        /// </summary>
        internal UserProfileContextDeviceData(UserProfileContextDeviceDto dto)
        {
            if (dto is null)
            {
                throw new ArgumentNullException(nameof(dto));
            }

            Name = dto.Name;
            EnvName = dto.EnvName;
            Description = dto.Description;
            Preferences = dto.Preferences.IfNotNull(x => new ReadOnlyDevicePreferences(x));
            Settings = dto.Settings.IfNotNull(x => new ReadOnlyDeviceSettings(x));
        }
    }

    public sealed class UserProfileContextDeviceDto
    {
        public string Name { get; set; }
        public string EnvName { get; set; }
        public string Description { get; set; }
        public Dictionary<string, string>? Preferences { get; set; }
        public Dictionary<string, string>? Settings { get; set; }

        public UserProfileContextDevice ToModel() => new(new UserProfileContextDeviceData(this));

        /// <summary>
        /// A missing Preferences or Settings on the device gives a null dictionary, which maps back
        /// to null in ToModel.
        /// </summary>
        public static UserProfileContextDeviceDto Create(UserProfileContextDevice device)
        {
            if (device is null)
            {
                throw new ArgumentNullException(nameof(device));
            }
            var preferences = device.Preferences?.ToDictionary();
            var settings = device.Settings?.ToDictionary();

            return new UserProfileContextDeviceDto
            {
                Name = device.Name,
                EnvName = device.EnvName,
                Description = device.Description,
                Preferences = preferences,
                Settings = settings,
            };
        }
    }
}
