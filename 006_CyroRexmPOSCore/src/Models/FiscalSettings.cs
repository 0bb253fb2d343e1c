/*
 * Key/value settings for a fiscal device; DeepClone copies the entries into a new dictionary, so
 * the clone and the original can be edited independently.
 */
using CyroRex.Data;
using System.Collections.Generic;
using CyroRex.Collections;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class FiscalSettings : Settings, IDeepCloneable<FiscalSettings>
	{
		public FiscalSettings() : base()
		{

		}

		public FiscalSettings(IDictionary<string, string> dict) : base(dict)
		{

		}

		#region IDeepCloneable Implementation

		public FiscalSettings DeepClone()
		{
			return new FiscalSettings(new Dictionary<string,string>(this.Items));
		}

		object IDeepCloneable.DeepClone()
		{
			return this.DeepClone();
		}
		#endregion
	}
}
