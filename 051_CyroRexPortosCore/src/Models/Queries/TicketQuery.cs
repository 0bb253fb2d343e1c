using System;
using CyroRex.Data.Querying;
using CyroRex.NData;

namespace CyroRex.Portos.Core.Models.Queries
{
    /// <summary>
    /// Represents a <see cref="Ticket"/> query options.
    /// </summary>
    public class TicketQuery : CyroRex.NData.QueryOptions<TicketQueryFilter, Ticket>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="TicketQuery"/> class.
        /// </summary>
        public TicketQuery() : this(new SortOptions<Ticket>(), new IncludeOptions<Ticket>())
        {

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TicketQuery"/> class.
        /// </summary>
        public TicketQuery(ISortOptions sort, IIncludeOptions include) : base(sort, include)
        {
            // Every query starts with an empty ticket filter on the no-op operation provider, so
            // Filter is set even when the caller adds no conditions.
            Filter = new TicketQueryFilter();
        }

        public static TicketQuery ByDailySalesReport(DailySalesReport dsr)
        {
            if (dsr is null)
            {
                throw new ArgumentNullException(nameof(dsr));
            }

            var filter = TicketQueryFilter.ByDailySalesReport(dsr);

            // The initializer replaces the default filter made by the constructor. Sort and
            // include options stay at their defaults.
            return new TicketQuery 
            {
                Filter = filter,
            };
        }
    }
}
