/*
 * Gives device settings two forms over the shared settings base types: a read-only one and an
 * editable one, each cloned by copying its key/value pairs into a fresh dictionary. An editable
 * copy can be built from any IDeviceSettings through ToDictionary.
 */
using System;
using System.Collections.Generic;

using CyroRex.Data;
using CyroRex.mPOS.Core.Interfaces;

namespace CyroRex.mPOS.Core.Models
{
	public class ReadOnlyDeviceSettings : ReadOnlySettings, IDeviceSettings, IDeepCloneable<ReadOnlyDeviceSettings>
	{
		public ReadOnlyDeviceSettings() { }
		public ReadOnlyDeviceSettings(IDictionary<string, string> dict) : base(dict) { }
		public ReadOnlyDeviceSettings(ReadOnlyDeviceSettings settings) : base(settings) { }

		#region IDeepCloneable implementation

		/// <summary>
		/// Only reachable through the interface; it rebuilds from ToDictionary rather than from
		/// this instance.
		/// </summary>
		ReadOnlyDeviceSettings IDeepCloneable<ReadOnlyDeviceSettings>.DeepClone()
		{
			return new ReadOnlyDeviceSettings(ToDictionary());
		}

		#endregion

		public static ReadOnlyDeviceSettings Create(ReadOnlyDeviceSettings settings)
		{
			if(ReferenceEquals(settings, null)) {
				throw new ArgumentNullException(nameof(settings));
			}
			return new ReadOnlyDeviceSettings(settings.ToDictionary());
		}
	}

	public class DeviceSettings : Settings, IDeviceSettings, IDeepCloneable<DeviceSettings>
	{
		#region Constructors

		public DeviceSettings() : base()
		{
		}

		public DeviceSettings(IDictionary<string, string> dict) : base(dict)
		{
		}

		public DeviceSettings(IDeviceSettings settings) : base(settings.ToDictionary())
		{
		}

		public DeviceSettings(DeviceSettings settings) : base(settings)
		{

		}

		#endregion


		#region IDeepCloneable Implementation
		public DeviceSettings DeepClone()
		{
			// Copies Items into a new dictionary so edits to the clone leave this instance's
			// settings unchanged.
			return new DeviceSettings(new Dictionary<string, string>(Items));
		}

		object IDeepCloneable.DeepClone()
		{
			return DeepClone();
		}
		#endregion
	}
}
