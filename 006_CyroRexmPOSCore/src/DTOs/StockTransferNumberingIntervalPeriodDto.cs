/*
 * Carries a numbering period as a unit and an amount. It rebuilds the model through its
 * amount-then-unit constructor and copies both values back in Create.
 */
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
	public sealed class StockTransferNumberingIntervalPeriodDto
	{
		public NumberingPeriodUnit Unit { get; set; }

		public uint Amount { get; set; }

		public StockTransferNumberingIntervalPeriod ToModel()
		{
			return new StockTransferNumberingIntervalPeriod(this.Amount, this.Unit);
		}

		public static StockTransferNumberingIntervalPeriodDto Create(StockTransferNumberingIntervalPeriod period)
		{
			return new StockTransferNumberingIntervalPeriodDto
			{
				Unit = period.Unit,
				Amount = period.Amount
			};
		}
	}
}
