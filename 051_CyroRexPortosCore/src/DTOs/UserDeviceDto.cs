/*
 * Transfers one device of a user, with its roles and preferences, between DTO and model; the model
 * is built from the DTO itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class UserDeviceDto
    {
        public bool IsActive { get; set; }
        public string EnvName { get; set; }
        public string Name { get; set; }
        public List<string>? Roles { get; set; }
        public string Description { get; set; }
        public Dictionary<string, string>? Preferences { get; set; }

        public UserDevice ToModel() => new(this);

        /// <summary>
        /// Roles and Preferences are copied into a new list and dictionary, so later edits to the
        /// DTO do not reach the model's collections; a null collection stays null rather than
        /// becoming empty.
        /// </summary>
        public static UserDeviceDto Create(UserDevice device)
        {
            if (device is null)
            {
                throw new ArgumentNullException(nameof(device));
            }

            var roles = device.Roles?.ToList();
            var preferences = device.Preferences?.ToDictionary();

            return new UserDeviceDto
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
