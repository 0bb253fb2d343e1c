/*
 * Records one retail price with its date; the one-argument constructor stamps the current local
 * time, and neither value can change afterwards.
 */
using System;
using CyroRex.Math;

namespace CyroRex.mPOS.Core.Models
{
	public struct PluPriceHistoryItem : IPluPriceHistoryItem
	{
		public DateTime Date { get; }

		public Money RetailPrice { get; }

		public PluPriceHistoryItem(Money retailPrice)
			: this(retailPrice, DateTime.Now) { }

		public PluPriceHistoryItem(Money retailPrice, DateTime date)
		{
			Date = date;
			RetailPrice = retailPrice;
		}
	}
}
