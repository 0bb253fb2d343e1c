/*
 * Models a sale device of the "PDA" environment, holding concrete preference and settings objects
 * behind the generic device interfaces. Create converts a generic Device of that environment into
 * this type, and DeepClone copies an existing one. Both build the nested objects first, then
 * assign all state to a new instance between BeginInit and EndInit, copying the version last.
 */
using System;
using System.Collections.Generic;
using CyroRex.Common.Extensions;
using CyroRex.Data;
using CyroRex.mPOS.Core.Extensions;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Resources;
using CyroRex.mPOS.Core.Validators;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class PDADevice : DeviceBase, ISaleDevice, IDeepCloneable<PDADevice>
	{
		#region Public Properties

		public override string EnvName
		{
			// Create compares a source device's EnvName with this exact string, so the two must
			// stay in step.
			get { return "PDA"; }
		}

		public DevicePreferences Preferences
		{
			get { return preferences; }
			set { SetValue(ref preferences, value); }
		}

		public PDADeviceSettings Settings
		{
			get { return settings; }
			set { SetValue(ref settings, value); }
		}

		#endregion

		#region ISaleDevice

		/// <summary>
		/// The explicit interface members hand out the same preference, role and settings objects
		/// as the typed properties, not copies.
		/// </summary>
		IDevicePreferences IDevice.Preferences
		{
			get { return preferences; }
		}

		IDeviceRoles IDevice.Roles
		{
			get { return Roles; }
		}

		ISaleDeviceSettings ISaleDevice.Settings
		{
			get { return Settings; }
		}

		IDeviceSettings IDevice.Settings
		{
			get { return Settings; }
		}

		#endregion

		#region Public Methods

		public PDADevice DeepClone()
		{
			// Preferences, Roles and Settings are cloned null-safely through IfNotNull.
			var clonedPreferences = Preferences.IfNotNull((p) => p.DeepClone());
			var clonedDeviceRoles = Roles.IfNotNull((r) => r.DeepClone());
			var clonedSettings = Settings.IfNotNull((s) => new PDADeviceSettings(s));

			var clone = new PDADevice();
			clone.BeginInit();
			clone.IsActive = IsActive;
			clone.Name = Name;
			clone.Description = Description;
			clone.Preferences = clonedPreferences;
			clone.Roles = clonedDeviceRoles;
			clone.Settings = clonedSettings;
			clone.SetVersionFrom(this);
			clone.EndInit();

			return clone;
		}

		public static PDADevice Create(Device device)
		{
			if (device == null)
				throw new ArgumentNullException(nameof(device));

			// Only devices whose environment is PDA convert; any other EnvName raises
			// ArgumentException before anything is copied.
			if (device.EnvName != "PDA")
				throw new ArgumentException(Messages.UnableToCreateDeviceWithGivenEnvirnoment);

			// Each nested part present on the source is rebuilt through a constructor into the
			// PDA-side type; a null part stays null on the result.
			var clonedDeviceRoles = device.Roles.IfNotNull((r) => new DeviceRoles((IList<string>)device.Roles));
			var clonedPreferences = device.Preferences.IfNotNull((p) => new DevicePreferences(p));
			var clonedSettings = device.Settings.IfNotNull((s) => new PDADeviceSettings((IDictionary<string, string>)s));

			var clone = new PDADevice();
			clone.BeginInit();
			clone.IsActive = device.IsActive;
			clone.Name = device.Name;
			clone.Description = device.Description;
			clone.Roles = clonedDeviceRoles;
			clone.Preferences = clonedPreferences;
			clone.Settings = clonedSettings;
			clone.SetVersionFrom(device);
			clone.EndInit();

			return clone;
		}

		#endregion

		#region Explicit IDeepCloneable implementation

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}

		#endregion

		#region Constructors

		public PDADevice() { }

		#endregion

		#region Instance Variables

		private DevicePreferences preferences;
		private PDADeviceSettings settings;

		#endregion
	}
}
