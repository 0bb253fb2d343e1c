/*
 * Represents a device of the BackOffice environment holding preferences, roles and settings.
 * DeepClone copies another BackOfficeDevice, and Create converts a general Device whose EnvName is
 * BackOffice. Both build the nested parts first, then assign them with the base fields and the
 * version between BeginInit and EndInit. The IDevice members expose the same objects through their
 * interface types.
 */
using CyroRex.Common.Extensions;
using CyroRex.Data;
using CyroRex.mPOS.Core.Extensions;
using System;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class BackOfficeDevice : DeviceBase, IDevice, IDeepCloneable<BackOfficeDevice>
	{
		#region Constructors

		public BackOfficeDevice()
            : base()
		{
		}

		#endregion Constructors

		#region Public

		#region Properties

		public override String EnvName => "BackOffice";

		public DevicePreferences Preferences
		{
			get { return preferences; }
			set { SetValue(ref preferences, value); }
		}

		public BackOfficeDeviceSettings Settings
		{
			get { return settings; }
			set { SetValue(ref settings, value); }
		}

		#endregion Properties

		#region IDevice

		/// <summary>
		/// Explicit members return the backing fields, so callers through IDevice see the same
		/// instances as Preferences and Settings, not copies.
		/// </summary>
		IDevicePreferences IDevice.Preferences => preferences;
		IDeviceRoles IDevice.Roles => Roles;
		IDeviceSettings IDevice.Settings => settings;

		#endregion IDevice

		#region Operations

		/// <summary>
		/// Preferences, Roles and Settings may be null, and a null part stays null.
		/// </summary>
		public BackOfficeDevice DeepClone()
		{
			DevicePreferences preferences = this.Preferences.IfNotNull(p => p.DeepClone());
			DeviceRoles roles = this.Roles.IfNotNull(r => r.DeepClone());
			// Settings are copied through the copy constructor, while preferences and roles use
			// their own DeepClone.
			BackOfficeDeviceSettings settings = this.Settings.IfNotNull(s => new BackOfficeDeviceSettings(s));

			var clone = new BackOfficeDevice();
			clone.BeginInit();
			{
				clone.IsActive = this.IsActive;
				clone.Name = this.Name;
				clone.Description = this.Description;
				clone.Preferences = preferences;
				clone.Roles = roles;
				clone.Settings = settings;
				clone.SetVersionFrom(this);
			}
			clone.EndInit();

			return clone;
		}

		public static BackOfficeDevice Create(Device device)
		{
			if (device == null)
				throw new ArgumentNullException(nameof(device));

			// The string must match EnvName above; any other environment is rejected before
			// anything is built.
			if (device.EnvName != "BackOffice")
				throw new ArgumentException(Resources.Messages.UnableToCreateDeviceWithGivenEnvirnoment);

			var clone = new BackOfficeDevice();
			// Roles, preferences and settings are built as new objects through constructors rather
			// than reused from the source Device.
			DeviceRoles roles = device.Roles.IfNotNull(r => new DeviceRoles(device.Roles));
			DevicePreferences preferences = device.Preferences.IfNotNull(p => new DevicePreferences(p));
			BackOfficeDeviceSettings settings = device.Settings.IfNotNull(s => new BackOfficeDeviceSettings(s)); // Include all settings from device

			clone.BeginInit();
			{
				clone.IsActive = device.IsActive;
				clone.Name = device.Name;
				clone.Description = device.Description;
				clone.Roles = roles;
				clone.Preferences = preferences;
				clone.Settings = settings;
				// The version is copied inside the init block, so EndInit runs with every value,
				// the version included, already set.
				clone.SetVersionFrom(device);
			}
			clone.EndInit();

			return clone;
		}

		#endregion Operations

		#endregion Public

		#region Private

		private DevicePreferences preferences;
		private BackOfficeDeviceSettings settings;

		#region IDeepCloneable

		Object IDeepCloneable.DeepClone() => this.DeepClone();

		#endregion IDeepCloneable

		#endregion Private
	}
}
