/*
 * Read-only view of a device: name, environment name and description strings, plus read-only
 * preferences and settings objects.
 */
using System;
using System.ComponentModel.Design;

namespace CyroRex.Portos.Core.Models
{
    public interface IUserProfileContextDevice
    {
        String Name { get; }

        String EnvName { get; }

        String Description { get; }


        ReadOnlyDevicePreferences Preferences { get; }

        ReadOnlyDeviceSettings Settings { get; }
    }
}
