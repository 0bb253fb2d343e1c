using System;

namespace CyroRex.Portos.Core.Models
{
	/// <summary>
	/// A retail price of a product and the time it was set.
	/// </summary>
	public sealed class PluPriceHistoryItem : IPluPriceHistoryItem
	{
		public DateTime Date { get; }

		public UnitPrice RetailPrice { get; }

		/// <summary>
		/// Stamps the entry with the local time of creation (DateTime.Now), not UTC.
		/// </summary>
		public PluPriceHistoryItem(UnitPrice retailPrice)
			: this(retailPrice, DateTime.Now) { }

		public PluPriceHistoryItem(UnitPrice retailPrice, DateTime date)
		{
			Date = date;
			RetailPrice = retailPrice;
		}
	}
}
