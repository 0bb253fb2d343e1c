/*
 * Maps a user's device between UserDevice and a DTO, including its roles and key-value
 * preferences. ToModel wraps the lists in DeviceRoles and DevicePreferences and sets all values
 * between BeginInit and EndInit. Create copies roles and preferences back into a new list and
 * dictionary, or leaves them null when absent.
 */
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.mPOS.Core.DTOs
{
    public class UserDeviceDto
    {
        public bool IsActive { get; set; }

        public string EnvName { get; set; }

        public string Name { get; set; }

        public List<string> Roles { get; set; }

        public string Description { get; set; }

        public Dictionary<string, string> Preferences { get; set; }

        public UserDevice ToModel()
        {
            // Roles and preferences are wrapped through IfNotNull into their model types before
            // the device is built.
            var roles = Roles.IfNotNull(x => new DeviceRoles(x));
            var preferences = Preferences.IfNotNull(p => new DevicePreferences(p));

            var result = new UserDevice();

            // Every property is set between BeginInit and EndInit.
            result.BeginInit();

            result.IsActive = this.IsActive;
            result.EnvName = this.EnvName;
            result.Name = this.Name;
            result.Description = this.Description;
            result.Roles = roles;
            result.Preferences = preferences;

            result.EndInit();

            return result;
        }

        public static UserDeviceDto Create(UserDevice device)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            // Roles and preferences are copied into a new list and dictionary, so the DTO does not
            // share the model's collections.
            var roles = device.Roles?.ToList();
            var preferences = device.Preferences?.ToDictionary();

            return new UserDeviceDto()
            {
                IsActive = device.IsActive,
                EnvName = device.EnvName,
                Name = device.Name,
                Roles = roles,
                Description = device.Description,
                Preferences = preferences,
            };
        }
    }
}
