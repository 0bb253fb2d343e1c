/*
 * Key/value settings for an order endpoint; DeepClone passes this instance to the
 * dictionary-taking constructor, so the base Settings constructor decides how its entries are
 * taken over.
 */
using CyroRex.Data;
using CyroRex.mPOS.Core.Interfaces;
using System.Collections.Generic;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class OrderEndpointSettings : Settings, IOrderEndpointSettings, IDeepCloneable<OrderEndpointSettings>
	{
		#region Constructors

		public OrderEndpointSettings()
		{

		}

		public OrderEndpointSettings(IDictionary<string, string> dict) : base(dict)
		{

		}

		#endregion
		
		#region IDeepCloneable implementation

		public OrderEndpointSettings DeepClone()
		{
			return new OrderEndpointSettings(this);
		}
		#endregion
	}
}
