/*
 * Models one counter over a fixed date range, derived once from its creation time and its period.
 * GetNumber hands out the current value and then advances it. It does so through the same checked
 * update path that decrementing uses, so any change needs the interval to be active and the update
 * date to fall inside Range. The counter starts at 1 by default and cannot be decremented below 1.
 */
using System;
using CyroRex.mPOS.Core.Models.Primitives;
using CyroRex.mPOS.Core.Validators;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class StockTransferNumberingInterval
		: DomainObject
	{
		private static readonly StockTransferIntervalNumberingValidator validator = new StockTransferIntervalNumberingValidator();

		public bool IsActive { get; set; }

		public DateTimeOffset CreatedAt { get; }

		public StockTransferNumberingIntervalPeriod Period { get; }

		public uint CurrentNumber { get; private set; }

		public DateTimeOffsetRange Range { get; }

		public StockTransferNumberingInterval(DateTimeOffset createdAt, StockTransferNumberingIntervalPeriod period, uint currentNumber = 1)
			: this(true, createdAt, period, currentNumber)
		{
		}

		public StockTransferNumberingInterval(bool isActive, DateTimeOffset createdAt, StockTransferNumberingIntervalPeriod period, uint currentNumber)
			: base(validator)
		{
			this.IsActive = isActive;
			this.CurrentNumber = currentNumber;
			this.CreatedAt = createdAt;
			this.Period = period;
			// Range is fixed here. Later changes to IsActive do not move it.
			this.Range = period.GetRange(createdAt);
		}

		public bool Contains(DateTimeOffset value)
		{
			return Range.Contains(value);
		}

		public uint GetNumber(DateTimeOffset date)
		{
			// This returns the value from before the increment: with CurrentNumber 5 the caller
			// gets 5 and the counter becomes 6. If the increment throws, because the interval is
			// inactive or the date is out of range, nothing is returned and the counter is
			// unchanged.
			var number = CurrentNumber;

			IncrementCurrentNumber(date);

			return number;
		}

		public void IncrementCurrentNumber(DateTimeOffset updateDate)
		{
			UpdateCurrentNumber(updateDate, UpdateCurrentNumberAction.Increment);
		}

		public void DecrementCurrentNumber(DateTimeOffset updateDate)
		{
			UpdateCurrentNumber(updateDate, UpdateCurrentNumberAction.Decrement);
		}

		private void UpdateCurrentNumber(DateTimeOffset updateDate, UpdateCurrentNumberAction action)
		{
			if (!IsActive)
			{
				throw new InvalidOperationException("Unable to modify inactive numbering counter.");
			}

			if (!this.Contains(updateDate))
			{
				throw new InvalidOperationException("Unable to modify counter based on updateDate outside counter range.");
			}

			switch (action)
			{
				case UpdateCurrentNumberAction.Increment:
					this.CurrentNumber += 1;
					break;

				case UpdateCurrentNumberAction.Decrement:
					// A counter at 1 is refused, so this path keeps the value at 1 or above.
					if (this.CurrentNumber <= 1)
					{
						throw new InvalidOperationException("Unable to decrement the value of counter. Minimal value has been reached.");
					}
					this.CurrentNumber -= 1;
					break;
			}
		}

		private enum UpdateCurrentNumberAction
		{
			Increment,
			Decrement,
		}
	}
}
