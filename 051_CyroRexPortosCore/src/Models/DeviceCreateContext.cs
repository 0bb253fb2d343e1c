/*
 * Gathers the settable values for creating a device, either empty through the parameterless
 * constructor or seeded from an existing device. Seeding copies the flag and text fields directly
 * and builds new role, settings and preference objects from the device's own ones.
 */
using System;
using CyroRex.Common.Extensions;

namespace CyroRex.Portos.Core.Models;

public class DeviceCreateContext : VersionableObjectCreateContext
{
    public DeviceCreateContext()
    {
    }

    public DeviceCreateContext(Device device)
    {
        // A missing device is rejected before any of its properties are read.
        if (device == null)
        {
            throw new ArgumentNullException(nameof(device));
        }

        IsActive = device.IsActive;
        Name = device.Name;
        EnvName = device.EnvName;
        Description = device.Description;
        Roles = device.Roles.IfNotNull(roles => new RoleNames(roles));
        Settings = device.Settings.IfNotNull(settings => new DeviceSettings(settings));
        Preferences = device.Preferences.IfNotNull(preferences => new DevicePreferences(preferences));
    }

    public bool IsActive { get; set; }
    public string Name { get; set; }
    public string EnvName { get; set; }
    public string Description { get; set; }
    public RoleNames Roles { get; set; }
    public DeviceSettings Settings { get; set; }
    public DevicePreferences Preferences { get; set; }
}
