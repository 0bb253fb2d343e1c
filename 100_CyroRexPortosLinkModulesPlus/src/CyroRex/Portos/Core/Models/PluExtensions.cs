namespace CyroRex.Portos.Core.Models;

internal static class PluExtensions
{
	/// <summary>
	/// A Plu matches only when both its code and its stock name equal those of the id; the same
	/// code under another stock name does not match.
	/// </summary>
	public static bool HasPluId( this Plu self, PluId pluId )
	{
		return ( self.Code == pluId.Code )
			&& ( self.StockName == pluId.StockName );
	}

	// Ensure properties are consistent for stock and sale types and give default values when needed or remove properties if not needed.
	public static bool FixupTypeBasedProperties( this Plu self )
	{
		if( self is null )
			throw new ArgumentNullException( nameof( self ) );

		// Returned so callers can tell whether the plu was modified and needs saving; each branch
		// only sets it when a value actually changes.
		var hadChanges = false;

		// Ensure that stock properties have default values when plu is stock type.
		if( self.Type == PluType.StockItem )
		{
			if( self.StockQuantity is null )
			{
				self.StockQuantity = new CyroRex.Math.Quantity( 0m, self.Unit );
				hadChanges = true;
			}

			if( self.StockValue is null )
			{
				// The stock value starts at zero in the retail price's currency so both prices
				// share one currency label.
				self.StockValue = new UnitPrice( 0.0m, self.RetailPrice.CurrencyLabel );
				hadChanges = true;
			}

			// Ensure that plu unit is used.
			if( self.StockQuantity is not null
				&& self.StockQuantity.Value.Unit != self.Unit )
			{
				self.StockQuantity = new CyroRex.Math.Quantity( self.StockQuantity.Value.Amount, self.Unit );
				hadChanges = true;
			}

			// Make sure the min stock quantity uses the correct unit for quantity.
			if( self.MinStockQuantity is not null
				&& self.MinStockQuantity.Value.Unit != self.Unit )
			{
				self.MinStockQuantity = new CyroRex.Math.Quantity( self.MinStockQuantity.Value.Amount, self.Unit );
				hadChanges = true;
			}
		}
		// Ensure that receipt exists only for sale plus and that last purchase, min stock quantity, stock quantity and stock value are null for non stock plus.
		else
		{
			// Non-stock types other than Sale lose their receipt, while every non-stock type loses
			// all stock fields below.
			if( self.Type == PluType.Recipe )
			{
				if( self.Receipt is null )
				{
					self.Receipt = new PluReceipt();
					hadChanges = true;
				}
			}
			else
			{
				if( self.Receipt is not null )
				{
					self.Receipt = null;
					hadChanges = true;
				}
			}

			if( self.MinStockQuantity is not null )
			{
				self.MinStockQuantity = null;
				hadChanges = true;
			}

			if( self.StockQuantity is not null )
			{
				self.StockQuantity = null;
				hadChanges = true;
			}

			if( self.StockValue is not null )
			{
				self.StockValue = null;
				hadChanges = true;
			}

			if( self.LastPurchasePrice is not null )
			{
				self.LastPurchasePrice = null;
				hadChanges = true;
			}
		}

		return hadChanges;
	}
}
