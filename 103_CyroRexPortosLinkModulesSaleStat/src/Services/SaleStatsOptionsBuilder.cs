/*
 * Collects date bounds, fiscal names and stock transfer types through chained setters and turns
 * them into an immutable options object when Build is called. Anything never set stays null in the
 * result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.SaleStats.Services;

internal sealed class SaleStatsOptionsBuilder
{
	private DateTime? dateTimeFrom;

	private DateTime? dateTimeTo;

	private IReadOnlyCollection<string>? fiscalNames;

	private IReadOnlyCollection<StockTransferType>? stockTransferTypes;

	public SaleStatsOptionsBuilder SetDateTimeFrom(DateTime? dateFrom)
	{
		this.dateTimeFrom = dateFrom;

		return this;
	}

	public SaleStatsOptionsBuilder SetDateTimeTo(DateTime? dateTo)
	{
		this.dateTimeTo = dateTo;

		return this;
	}

	/// <summary>
	/// Only the fiscal names are kept. A null list makes Select throw ArgumentNullException.
	/// </summary>
	public SaleStatsOptionsBuilder SetFiscals(IReadOnlyList<Fiscal> fiscals)
	{
		return SetFiscalNames(fiscals.Select(i => i.Name).ToList());
	}

	/// <summary>
	/// ReadOnlyCollection wraps the given list without copying it, so later changes the caller
	/// makes to that list show through in built options.
	/// </summary>
	public SaleStatsOptionsBuilder SetFiscalNames(IList<string> fiscalNames)
	{
		this.fiscalNames = new ReadOnlyCollection<string>(fiscalNames);

		return this;
	}

	public SaleStatsOptionsBuilder SetStockTransferTypes(IReadOnlyList<StockTransferType> stockTransferTypes)
	{
		// Unlike fiscal names, the types are copied, so later changes to the caller's list do not
		// affect the builder.
		this.stockTransferTypes = new List<StockTransferType>(stockTransferTypes);

		return this;
	}

	/// <summary>
	/// Each call creates a new object holding the current field values; the builder can keep being
	/// changed and rebuilt.
	/// </summary>
	public ISaleStatsOptions Build()
	{
		return new SaleStatsOptions()
		{
			DateFrom = dateTimeFrom,
			DateTo = dateTimeTo,
			FiscalNames = fiscalNames,
			Types = stockTransferTypes
		};
	}

	private sealed class SaleStatsOptions : ISaleStatsOptions
	{
		public DateTime? DateFrom { get; init; }

		public DateTime? DateTo { get; init; }

		public IReadOnlyCollection<string>? FiscalNames { get; init; }

		public IReadOnlyCollection<StockTransferType>? Types { get; init; }
	}
}
