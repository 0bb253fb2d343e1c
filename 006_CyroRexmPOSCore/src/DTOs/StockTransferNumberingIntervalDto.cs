/*
 * Converts one numbering interval between the model and the transfer form, with the period handled
 * by StockTransferNumberingIntervalPeriodDto.
 */
using System;
using CyroRex.Common.Extensions;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs
{
	public sealed class StockTransferNumberingIntervalDto
	{
		public bool IsActive { get; set; }

		public DateTime CreatedAt { get; set; }

		public DateTime StartAt { get; set; }

		public StockTransferNumberingIntervalPeriodDto Period { get; set; }

		public uint CurrentNumber { get; set; }

		public StockTransferNumberingInterval ToModel()
		{
			// A missing period falls back to default(StockTransferNumberingIntervalPeriod), so the
			// constructor below always receives a period value.
			var intervalPeriodModel = this.Period?.ToModel() ?? default(StockTransferNumberingIntervalPeriod);

			// The model is built from creation time, period and current number, and IsActive is
			// set afterwards through the initializer.
			return new StockTransferNumberingInterval(this.CreatedAt, intervalPeriodModel, this.CurrentNumber)
			{
				IsActive = this.IsActive
			};
		}

		public static StockTransferNumberingIntervalDto Create(StockTransferNumberingInterval intervalNumbering)
		{
			if (intervalNumbering == null)
				throw new ArgumentNullException(nameof(intervalNumbering));

			var periodDto = StockTransferNumberingIntervalPeriodDto.Create(intervalNumbering.Period);

			// Both timestamps are written as UTC DateTime values, taken from the model's CreatedAt
			// and from the start of its Range.
			return new StockTransferNumberingIntervalDto
			{
				IsActive = intervalNumbering.IsActive,
				CreatedAt = intervalNumbering.CreatedAt.UtcDateTime,
				StartAt = intervalNumbering.Range.From.Value.UtcDateTime,
				Period = periodDto,
				CurrentNumber = intervalNumbering.CurrentNumber
			};
		}
	}
}
