/*
 * Converts a device between its transfer form and the Device model. ToModel builds the model
 * through a DeviceCreateContext and wraps the plain role list and the two string dictionaries in
 * their model types, while Create unwraps them again. The object version is carried across in both
 * directions.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using CyroRex.Common.Extensions;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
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
            // Preferences, Settings and Roles are each passed to IfNotNull together with a lambda
            // that calls the constructor of their model wrapper, rather than calling the
            // constructor directly.
            var context = new DeviceCreateContext
            {
                IsActive = IsActive,
                Name = Name,
                EnvName = EnvName,
                Description = Description,
                Preferences = Preferences.IfNotNull(
                    (p) => new DevicePreferences(p)
                ),
                Settings = Settings.IfNotNull(
                    (s) => new DeviceSettings(s)
                ),
                Roles = Roles.IfNotNull(
                    (s) => new RoleNames(s)
                ),
            };
            // The version is set on the context, not on the finished Device, and this happens
            // before the context is handed to the constructor.
            context.SetVersionFrom(this);
            return new Device(context);
        }

        public static DeviceDto Create(Device device)
        {
            if (device == null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            // Missing roles, preferences or settings stay null in the DTO; roles are copied into a
            // new list with ToList.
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
                Settings = settings,
            };
            dto.SetVersionFrom(device);
            return dto;
        }
    }
}
