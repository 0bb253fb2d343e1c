using System;
using CyroRex.Math;

namespace CyroRex.mPOS.Core.Models.Deltas
{
	/// <summary>
	/// Change of the stock quantity and stock value of one product.
	/// </summary>
	public class PluIdStockDelta
	{
		public PluIdStockDelta(PluId pluId, Money stockValueDelta, Quantity stockQuantityDelta)
		{
			this.PluId = pluId;
			this.StockValueDelta = stockValueDelta;
			this.StockQuantityDelta = stockQuantityDelta;
		}

		public PluId PluId { get; }
		public Money StockValueDelta { get; set; }
		public Quantity StockQuantityDelta { get; set; }

		public Money? AverageUnitPurchasePrice =>
			this.StockQuantityDelta.Amount == decimal.Zero
				? (Money?)null
				: this.StockValueDelta / this.StockQuantityDelta.Amount;

		/// <summary>
		/// Without an average price the stock is updated at a zero price in the currency of the retail price; the last
		/// purchase price changes only with an average price.
		/// </summary>
		public void Apply(Plu plu, bool updateLastPurchasePrice)
		{
			if (plu == null)
				throw new ArgumentNullException(nameof(plu));

			var averagePurchasePrice = this.AverageUnitPurchasePrice ?? Money.CreateZero(plu.RetailPrice.CurrencyLabel);

			plu.UpdateStockQuantityAndValue(this.StockQuantityDelta, averagePurchasePrice);

			if (updateLastPurchasePrice && this.AverageUnitPurchasePrice != null)
			{
				plu.LastPurchasePrice = this.AverageUnitPurchasePrice;
			}
		}
	}
}
