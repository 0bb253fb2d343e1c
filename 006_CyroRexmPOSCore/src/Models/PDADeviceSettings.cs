/*
 * Exposes typed PDA sale settings stored as string entries in the inherited DeviceSettings, each
 * property reading through GetAsOrDefault and writing through Set under its own fixed key.
 */
using System.Collections.Generic;
using CyroRex.mPOS.Core.Interfaces;
using CyroRex.mPOS.Core.Extensions;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class PDADeviceSettings : DeviceSettings, ISaleDeviceSettings
	{
		#region Props

		public decimal MaxQuantity
		{
			get { return this.GetAsOrDefault<decimal>(maxQuantityKey); }
			set { this.Set(value, maxQuantityKey); }
		}

		public string DefaultStockName
		{
			get { return this.GetAsOrDefault<string>(defaultStockNameKey); }
			set { this.Set(value, defaultStockNameKey); }
		}

		public string DefaultFiscalName
		{
			get { return this.GetAsOrDefault<string>(defaultFiscalNameKey); }
			set { this.Set(value, defaultFiscalNameKey); }
		}

		#endregion

		#region Constructors

		public PDADeviceSettings() { }

		/// <summary>
		/// Builds settings from a raw string dictionary, as PDADevice.Create does; the copy
		/// constructor below serves PDADevice.DeepClone.
		/// </summary>
		public PDADeviceSettings(IDictionary<string, string> dict)
			: base(dict) { }

		public PDADeviceSettings(PDADeviceSettings settings)
			: base(settings) { }

		#endregion

		#region Fields

		/// <summary>
		/// These strings are the entry keys, so renaming one makes its property miss values stored
		/// under the old key.
		/// </summary>
		private const string maxQuantityKey = "MaxQuantity";
		private const string defaultStockNameKey = "DefaultStockName";
		private const string defaultFiscalNameKey = "DefaultFiscalName";

		#endregion
	}
}
