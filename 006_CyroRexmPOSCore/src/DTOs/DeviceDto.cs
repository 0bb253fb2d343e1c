/*
 * Maps a device between its model and a versioned DTO keyed by Name, with roles as a string list
 * and preferences and settings as string dictionaries. ToModel wraps those plain collections in
 * DeviceRoles, DevicePreferences and DeviceSettings inside BeginInit/EndInit and copies the
 * version. Create turns the wrapped collections back into a list and dictionaries and takes the
 * version from the model.
 */
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Models;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;

namespace CyroRex.mPOS.Core.DTOs
{
    public class DeviceDto : VersionableObjectDto
    {
        [Key]
        public string Name { get; set; }
        public bool IsActive { get; set; }
        public string EnvName { get; set; }
        public string Description { get; set; }
        public List<string> Roles { get; set; }
        public Dictionary<string, string> Preferences { get; set; }
        public Dictionary<string, string> Settings { get; set; }

        public Device ToModel()
        {
            var model = new Device();

            model.BeginInit();

            model.IsActive = IsActive;
            model.Name = Name;
            model.EnvName = EnvName;
            model.Description = Description;
            // Each collection is wrapped only through IfNotNull, which passes the DTO's own list
            // or dictionary to the wrapper's constructor.
            model.Preferences = Preferences.IfNotNull(p => new DevicePreferences(p));
            model.Settings = Settings.IfNotNull(s => new DeviceSettings(s));
            model.Roles = Roles.IfNotNull(s => new DeviceRoles(s));

            model.SetVersionFrom(this);
            model.EndInit();

            return model;
        }

        public static DeviceDto Create(Device device)
        {
            if (device == null) throw new ArgumentNullException(nameof(device));

            // Roles, Preferences or Settings that are null on the device stay null in the DTO.
            var roles = device.Roles?.ToList();
            var preferences = device.Preferences?.ToDictionary();
            var settings = device.Settings?.ToDictionary();
            
            var dto = new DeviceDto
            {
                IsActive = device.IsActive,
                Name = device.Name,
                EnvName = device.EnvName,
                Description = device.Description,
                Preferences = preferences,
                Roles = roles,
                Settings = settings
            };

            dto.SetVersionFrom(device);

            return dto;
        }
    }
}
