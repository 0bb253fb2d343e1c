/*
 * Maps the device part of a user profile context between its model and a DTO. The internal data
 * class holds read-only preferences and settings and implements IUserProfileContextDevice. ToModel
 * fills it from the DTO and passes it to UserProfileContextDevice. Create copies the model's
 * preferences and settings back into plain dictionaries.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CyroRex.Collections.Extensions;
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
    /// <summary>
    /// Internal carrier that hands DTO values to the UserProfileContextDevice constructor through
    /// IUserProfileContextDevice.
    /// </summary>
    internal class UserProfileContextDeviceData : IUserProfileContextDevice
    {
        #region Properties

        public string Name { get; set; }

        public string EnvName { get; set; }

        public string Description { get; set; }

        public ReadOnlyDevicePreferences Preferences { get; set; }

        public ReadOnlyDeviceSettings Settings { get; set; }

        #endregion

        /// <summary>
        /// Parameterless constructor for filling the properties one by one.
        /// </summary>
        internal UserProfileContextDeviceData()
        { }

        /// <summary>
        /// Throws for a null DTO; copies the strings and wraps each dictionary in its read-only
        /// type.
        /// </summary>
        internal UserProfileContextDeviceData(UserProfileContextDeviceDto dto)
        {
            if (dto == null)
            {
                throw new ArgumentNullException(nameof(dto));
            }

            this.Name = dto.Name;
            this.EnvName = dto.EnvName;
            this.Description = dto.Description;
            // Preferences and settings are each wrapped through IfNotNull into
            // ReadOnlyDevicePreferences and ReadOnlyDeviceSettings.
            this.Preferences = dto.Preferences.IfNotNull(x => new ReadOnlyDevicePreferences(x));
            this.Settings = dto.Settings.IfNotNull(x => new ReadOnlyDeviceSettings(x));
        }
    }

    public sealed class UserProfileContextDeviceDto
    {
        public string Name { get; set; }

        public string EnvName { get; set; }

        public string Description { get; set; }

        public Dictionary<string, string> Preferences { get; set; }

        public Dictionary<string, string> Settings { get; set; }

        /// <summary>
        /// Builds the model through the internal data class, which throws if given null.
        /// </summary>
        public UserProfileContextDevice ToModel()
        {
            return new UserProfileContextDevice(new UserProfileContextDeviceData(this));
        }

        public static UserProfileContextDeviceDto Create(UserProfileContextDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            // Each dictionary is copied into a new one when present; a missing one stays null.
            var preferences = device.Preferences?.ToDictionary();
            var settings = device.Settings?.ToDictionary();

            return new UserProfileContextDeviceDto()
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
