/*
 * Describes a change to one stock transfer item and refuses to pair a current item with an
 * original that has a different Id.
 */
using System;
using CyroRex.Math;
using CyroRex.Portos.Core.Resources;
using CyroRex.Validation;
using CyroRex.Validation.Extensions;

namespace CyroRex.Portos.Core.Models.Deltas
{
	public class StockTransferItemDelta : Delta<StockTransferItem>
	{
		/// <summary>
		/// The new item comes first here, unlike the other deltas, whose constructors take the
		/// original first.
		/// </summary>
		public StockTransferItemDelta(StockTransferItem instance, StockTransferItem originalInstance)
			: base(instance, originalInstance)
		{
			if (this.IsUpdated && this.Instance.Id != this.OriginalInstance.Id)
				throw new InvalidOperationException("Cannot construct stock transfer item delta from two different stock transfer item Id's.");
		}
	}
}
