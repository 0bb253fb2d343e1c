/*
 * Collects the criteria for a stats run through chained setters and turns them into an options
 * object on Build. Unset dates and types stay null. The PLU is checked for null only when Build
 * creates the options, not in the builder's constructor.
 */
using System;
using System.Collections.Generic;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.StockItemStats.Services.Calculation;

internal sealed class StockItemStatsOptionsBuilder
{
	private DateTime? dateFrom;
	private DateTime? dateTo;
	private IReadOnlyCollection<StockTransferType>? types;
	private readonly IPlu plu;

	public StockItemStatsOptionsBuilder(IPlu plu)
	{
		this.plu = plu;
	}

	public StockItemStatsOptionsBuilder SetDateFrom(DateTime? dateFrom)
	{
		this.dateFrom = dateFrom;
		return this;
	}

	public StockItemStatsOptionsBuilder SetDateTo(DateTime? dateTo)
	{
		this.dateTo = dateTo;
		return this;
	}

	public StockItemStatsOptionsBuilder SetTypes(IEnumerable<StockTransferType> types)
	{
		// Copies the sequence into a new list, so later changes to the caller's collection do not
		// reach the options. Passing null throws from the List constructor.
		this.types = new List<StockTransferType>(types);
		return this;
	}

	public IStockItemStatsOptions Build()
	{
		return new StockItemStatsOptions(plu)
		{
			DateFrom = dateFrom,
			DateTo = dateTo,
			Types = types
		};
	}

	/// <summary>
	/// Init-only properties leave the built options unchangeable once Build returns.
	/// </summary>
	private class StockItemStatsOptions : IStockItemStatsOptions
	{
		public StockItemStatsOptions(IPlu plu)
		{
			Plu = plu ?? throw new ArgumentNullException(nameof(plu));
		}

		public IPlu Plu { get; }

		public DateTime? DateFrom { get; init; }

		public DateTime? DateTo { get; init; }

		public IReadOnlyCollection<StockTransferType>? Types { get; init; }
	}
}
