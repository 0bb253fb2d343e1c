/*
 * Holds a quantity change for one PLU id and reports whether the change is non-zero.
 */
using System;
using CyroRex.Math;

namespace CyroRex.Portos.Core.Models.Deltas
{
	public class PluIdQuantityDelta
	{
		private decimal quantityDelta;

		public PluIdQuantityDelta(PluId pluId, decimal qtyDelta)
		{
			this.PluId = pluId;
			this.quantityDelta = qtyDelta;
		}

		public PluId PluId { get; }

		public decimal QuantityDelta
		{
			get => quantityDelta;
			// Assigned values are rounded to three decimals with midpoints away from zero, e.g.
			// 1.2345 becomes 1.235.
			set => quantityDelta = value.RoundTo(3, MidpointRounding.AwayFromZero);
		}

		public bool HasQuantityDelta => this.QuantityDelta != decimal.Zero;

		public override string ToString() =>
			$"{this.PluId}: {this.QuantityDelta}";
	}
}
