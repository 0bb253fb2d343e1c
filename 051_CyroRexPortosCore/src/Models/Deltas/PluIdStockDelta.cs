/*
 * Carries a change in stock value and stock quantity for one PLU. It derives an average unit
 * purchase price from them, can produce the opposite change, and applies itself to a Plu.
 */
using System;
using CyroRex.Math;

namespace CyroRex.Portos.Core.Models.Deltas
{
	public class PluIdStockDelta
	{
		public PluIdStockDelta(PluId pluId, UnitPrice stockValueDelta, Quantity stockQuantityDelta)
		{
			this.PluId = pluId;
			this.StockValueDelta = stockValueDelta;
			this.StockQuantityDelta = stockQuantityDelta;
		}

		public PluId PluId { get; }
		public UnitPrice StockValueDelta { get; set; }
		public Quantity StockQuantityDelta { get; set; }

		/// <summary>
		/// Value divided by quantity, e.g. value 30 over quantity 4 gives 7.5 per unit; null for a
		/// zero quantity instead of dividing by zero.
		/// </summary>
		public UnitPrice? AverageUnitPurchasePrice =>
			this.StockQuantityDelta.Amount == decimal.Zero ?
			(UnitPrice?)null
			: this.StockValueDelta / this.StockQuantityDelta.Amount;

		public bool ContainsValueOrQuantityDelta =>
			this.StockValueDelta.Amount != decimal.Zero
			|| this.StockQuantityDelta.Amount != decimal.Zero;

		public PluIdStockDelta Invert()
		{
			return new PluIdStockDelta(this.PluId,
				-this.StockValueDelta,
				-this.StockQuantityDelta);
		}

		public void Apply(Plu plu, bool updateLastPurchasePrice)
		{
			if (plu == null)
				throw new ArgumentNullException(nameof(plu));

			// Without an average, a zero price in the PLU's retail-price currency is passed
			// instead.
			var averagePurchasePrice = this.AverageUnitPurchasePrice
				?? UnitPrice.CreateZero(plu.RetailPrice.CurrencyLabel);

			var stockQuantityDelta = this.StockQuantityDelta;

			plu.UpdateStockQuantityAndValue(stockQuantityDelta, averagePurchasePrice);
			// The last purchase price changes only when asked for and when a real average exists,
			// so a zero-quantity delta leaves it as it was.
			if (updateLastPurchasePrice && this.AverageUnitPurchasePrice != null)
			{
				plu.LastPurchasePrice = this.AverageUnitPurchasePrice;
			}
		}
	}
}
