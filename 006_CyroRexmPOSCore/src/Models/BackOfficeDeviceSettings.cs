/*
 * Gives back-office devices their own DeviceSettings type, with empty, dictionary and copy
 * constructors that all forward to the base.
 */
using System;
using System.Collections.Generic;

namespace CyroRex.mPOS.Core.Models
{
    public sealed class BackOfficeDeviceSettings : DeviceSettings
    {
		public BackOfficeDeviceSettings() 
			: base()
		{
		}

		public BackOfficeDeviceSettings(IDictionary<String, String> dict) 
			: base(dict)
		{
		}

		public BackOfficeDeviceSettings(BackOfficeDeviceSettings settings) 
			: base(settings)
		{
		}
	}
}
