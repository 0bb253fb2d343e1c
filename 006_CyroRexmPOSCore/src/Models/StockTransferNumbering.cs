/*
 * Issues stock transfer numbers from dated counter intervals. CreateNumber first requires the
 * model to pass validation. It then picks the active interval covering the date, or, with Repeat
 * on, adds a new one that reuses the earliest active interval's period. Under a lock it reserves
 * that interval's next counter value, and it passes the date, the number and Format to a
 * formatter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.mPOS.Core.Models.Primitives;
using CyroRex.mPOS.Core.Services;
using CyroRex.mPOS.Core.Validators;
using CyroRex.Validation;

namespace CyroRex.mPOS.Core.Models
{
	public sealed class StockTransferNumbering
		: VersionableModel<string>
	{
		private static readonly StockTransferNumberingValidator validator = new StockTransferNumberingValidator();

		public string Id
		{
			get;
			set;
		}

		public bool IsActive
		{
			get;
			set;
		}

		public StockTransferType Type
		{
			get;
			set;
		}

		public string Format
		{
			get;
			set;
		}

		public bool Repeat
		{
			get;
			set;
		}

		public List<StockTransferNumberingInterval> Numberings { get; }

		public StockTransferNumbering()
			: this(new List<StockTransferNumberingInterval>())
		{ }

		public StockTransferNumbering(ICollection<StockTransferNumberingInterval> numberings)
			: base(validator)
		{
			Numberings = new List<StockTransferNumberingInterval>(numberings);
		}

		public override string GetId()
		{
			return Id;
		}

		public string CreateNumber(DateTimeOffset date)
		{
			return CreateNumber(date, DefaultStockTransferFormattedNumberProvider.Instance);
		}

		public string CreateNumber(DateTimeOffset date, IStockTransferFormattedNumberProvider formatter)
		{
			if (formatter == null) throw new ArgumentNullException(nameof(formatter));
			if (HasErrors)
			{
				throw new InvalidOperationException("Model is not valid.");
			}

			// Format and Repeat are read once, so the whole call uses one consistent pair.
			var format = Format;
			var repeat = Repeat;

			StockTransferNumberingInterval numbering = null;
			StockTransferFormattedNumberProviderContext context;

			// Numberings is the lock object, so every reader or writer of the list must lock on it
			// too; the interval's counter is advanced while the lock is held.
			lock (Numberings)
			{
				// The ascending CreatedAt order matters below. The sort is stable, so intervals
				// with equal timestamps keep their list order.
				var orderedNumberings = Numberings
					.OrderBy(i => i.CreatedAt)
					.Where(i => i.IsActive)
					.ToArray();

				if (orderedNumberings.Length == 0)
				{
					throw new InvalidOperationException("Cannot produce stock transfer number when no item is found in interval collection. Please review settings for stock transfer numbering.");
				}

				var current = orderedNumberings
					.Where(i => i.Contains(date))
					.ToArray();

				if (current.Length == 0)
				{
					if (repeat)
					{
						// No active interval covers the date here, so this is simply the
						// earliest-created one. The new interval starts at counter 1, so this call
						// gets 1.
						var past = orderedNumberings.Where(i => !i.Contains(date)).First();
						numbering = new StockTransferNumberingInterval(date, past.Period);
						Numberings.Add(numbering);
					}
					else
					{
						throw new InvalidOperationException("No usable numbering found. Repeat is not enabled.");
					}
				}
				else
				{
					// When several active intervals cover the date, the latest-created one wins.
					numbering = current.Last();
				}

				context = new StockTransferFormattedNumberProviderContext()
				{
					Date = date,
					Number = numbering.GetNumber(date),
				};
			}

			// Formatting runs outside the lock, because the number has already been reserved.
			return formatter.CreateFormattedNumber(format, context);
		}
	}
}
