/*
 * Exposes a device role's name and rights for transfer; this class has only the model-to-DTO
 * direction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Core.DTOs
{
    public class DeviceRoleDto
    {
        public string Name { get; set; }

        public List<string> Rights { get; set; }

        public static DeviceRoleDto Create(DeviceRole role)
        {
            if (role == null)
            {
                throw new ArgumentNullException(nameof(role));
            }

            // Null rights stay null; otherwise they are copied into a new list.
            var rights = role.Rights?.ToList();
            return new DeviceRoleDto
            {
                Name = role.Name,
                Rights = rights,
            };
        }
    }
}
