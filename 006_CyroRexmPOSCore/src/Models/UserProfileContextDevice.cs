/*
 * Read-only description of a device inside a user profile context: its name, environment name and
 * description, plus read-only copies of its settings and preferences. Three constructors fill the
 * same five properties, from raw values, from another context device, or from a Device through
 * Create.
 */
using System;
using System.Collections.Generic;
using CyroRex.Common.Extensions;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class UserProfileContextDevice : IUserProfileContextDevice
	{
		/// <summary>
		/// Only this constructor rejects a null or empty name or environment name; the other two
		/// copy them without checks.
		/// </summary>
		public UserProfileContextDevice(string name, string envName, string description, ReadOnlyDeviceSettings settings, ReadOnlyDevicePreferences preferences)
		{
			if (string.IsNullOrEmpty(name))
			{
				throw new ArgumentException($"Device name can not be empty.", nameof(name));
			}
			if (string.IsNullOrEmpty(envName))
			{
				throw new ArgumentException($"Device environment name can not be empty.", nameof(envName));
			}

			this.Name = name;
			this.EnvName = envName;
			this.Description = description;
			this.Settings = settings;
			this.Preferences = preferences;
		}

		public UserProfileContextDevice(IUserProfileContextDevice device)
		{
			if (device is null)
				throw new ArgumentNullException(nameof(device));

			// Preferences and settings pass through IfNotNull into new read-only objects instead
			// of being shared with the source device.
			var preferences = device.Preferences.IfNotNull(p => new ReadOnlyDevicePreferences(p));
			var settings = device.Settings.IfNotNull(s => new ReadOnlyDeviceSettings(s));

			this.Name = device.Name;
			this.EnvName = device.EnvName;
			this.Description = device.Description;
			this.Preferences = preferences;
			this.Settings = settings;
		}

		public string Name { get; }

		public string EnvName { get; }

		public string Description { get; }

		public ReadOnlyDevicePreferences Preferences { get; }

		public ReadOnlyDeviceSettings Settings { get; }

		public static UserProfileContextDevice Create(Device device)
		{
			return new UserProfileContextDevice(device);
		}

		private UserProfileContextDevice(Device device)
		{
			if (device is null)
				throw new ArgumentNullException(nameof(device));

			// Device settings and preferences are cast to IDictionary<string, string> before
			// wrapping, so a value of any other type makes the cast throw InvalidCastException.
			var preferences = device.Preferences.IfNotNull(x => new ReadOnlyDevicePreferences((IDictionary<string, string>)x));
			var settings = device.Settings.IfNotNull(x => new ReadOnlyDeviceSettings((IDictionary<string, string>)x));

			this.Name = device.Name;
			this.EnvName = device.EnvName;
			this.Description = device.Description;
			this.Preferences = preferences;
			this.Settings = settings;
		}
	}
}
