/*
 * Describes a change to a stock taking and flags whether the creator or the creation time differs,
 * and whether the change closes the count.
 */
using CyroRex.Validation;
using CyroRex.Validation.Extensions;
using static CyroRex.Portos.Core.Resources.Messages;
using static CyroRex.Portos.Core.Resources.ValidationMessages;

namespace CyroRex.Portos.Core.Models.Deltas
{
	public class StockTakingDelta : Delta<StockTaking>
	{
		/// <summary>
		/// Arguments go to the base in reverse order, because Delta takes the new instance first.
		/// </summary>
		public StockTakingDelta(StockTaking originalStockTaking, StockTaking stockTaking)
			: base(stockTaking, originalStockTaking)
		{ }

		public bool IsCreatedByChanged =>
			this.IsUpdated && this.OriginalInstance.CreatedBy.UserName != this.Instance.CreatedBy.UserName;

		/// <summary>
		/// Both times are converted to UTC first, so the same instant stored with a different kind
		/// or offset is not reported as a change.
		/// </summary>
		public bool IsCreatedAtChanged =>
			this.IsUpdated && this.OriginalInstance.CreatedAt.ToUniversalTime() != this.Instance.CreatedAt.ToUniversalTime();

		/// <summary>
		/// A new count saved already closed is being closed too.
		/// </summary>
		public bool IsBeingClosed =>
			(this.IsNew && this.Instance.IsClosed) ||
			(this.IsUpdated && !this.OriginalInstance.IsClosed && this.Instance.IsClosed);
	}
}
