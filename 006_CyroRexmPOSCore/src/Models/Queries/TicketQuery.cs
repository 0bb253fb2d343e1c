/*
 * Pairs a ticket filter with sort and include options, and builds the query for all tickets of one
 * daily sales report.
 */
using System;
using CyroRex.NData;
using CyroRex.Data.Querying;
using CyroRex.NData.Extensions;

namespace CyroRex.mPOS.Core.Models.Queries
{
	public class TicketQuery : CyroRex.NData.QueryOptions<TicketQueryFilter, Ticket>
	{
		public TicketQuery()
			: this(new SortOptions<Ticket>(), new IncludeOptions<Ticket>())
		{ }

		public TicketQuery(ISortOptions sort, IIncludeOptions include)
			: base(sort, include)
		{
			this.Filter = new TicketQueryFilter();
		}

		public static TicketQuery ByDailySalesReport(DailySalesReport dsr)
		{
			if (dsr == null) throw new ArgumentNullException("dsr");

			var filter = TicketQueryFilter.ByDailySalesReport(dsr);
			// The object initializer runs after the parameterless constructor, so the report
			// filter replaces the empty default filter.
			return new TicketQuery { Filter = filter };
		}
	}
}
