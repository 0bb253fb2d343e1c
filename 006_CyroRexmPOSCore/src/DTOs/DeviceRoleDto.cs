/*
 * Projects a device role's name and rights into a DTO; it converts only from the model, and a null
 * role throws.
 */
using CyroRex.mPOS.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.mPOS.Core.DTOs
{
    public class DeviceRoleDto
    {
        public string Name { get; set; }
        public List<string> Rights { get; set; }

        public static DeviceRoleDto Create(DeviceRole role)
        {
            if (role == null) throw new ArgumentNullException(nameof(role));

            // A null Rights collection stays null.
            var rights = role.Rights?.ToList();

            return new DeviceRoleDto
            {
                Name = role.Name,
                Rights = rights,
            };
        }
    }
}
