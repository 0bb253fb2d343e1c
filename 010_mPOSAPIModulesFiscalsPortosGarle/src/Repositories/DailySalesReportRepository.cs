/*
 * Reads closed daily sales reports for one fiscal from the core repository and converts each
 * result to this module's DailySalesReport model. Every lookup starts from CreateQuery, which sets
 * the fiscal name and closed-state filters, then adds a number or close-date condition plus
 * sorting and paging where needed. Single-result lookups go through GetFirstOrDefault, which takes
 * the first converted item or null; range lookups return all matches as an array.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.Data.Querying;
using CyroRex.NData.Extensions;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Core.Interfaces.Repositories;
using mPOS.API.Modules.Fiscals.PortosGarlelia.Models;

namespace mPOS.API.Modules.Fiscals.PortosGarlelia.Repositories
{
    internal class DailySalesReportRepository : IDailySalesReportRepository
    {
        private readonly CyroRex.mPOS.Core.Interfaces.Repositories.IDailySalesReportRepository dsrs;

        #region Constructors
        public DailySalesReportRepository(
            CyroRex.mPOS.Core.Interfaces.Repositories.IDailySalesReportRepository dsrs)
        {
            this.dsrs = dsrs ?? throw new ArgumentNullException(nameof(dsrs));
        }
        #endregion

        public Task<DailySalesReport> GetAsync(string fiscalName, uint number, CancellationToken cancellationToken)
        {
            var query = CreateQuery(fiscalName);
            query.Filter.Number.Equal(number);
            return GetFirstOrDefault(query, cancellationToken);
        }

        public Task<DailySalesReport> GetAsync(string fiscalName, DateTime dsrCloseDate, CancellationToken cancellationToken)
        {
            // A close date at 14:30 gives a range from midnight that day to midnight the next day,
            // both ends inclusive, so a report closed exactly at the next midnight also matches;
            // the ascending sort with TakeFirst then picks the earliest close in that range.
            var fromDate = dsrCloseDate.Date;
            var toDate = fromDate.AddDays(1);
            var query = CreateQuery(fiscalName);
            query.Filter.CloseDate.GreaterThanOrEqual(fromDate).LessThanOrEqual(toDate);
            query.Sort.SortAscending("FiscalInfo.CloseDate");
            query.Pagination = CyroRex.Data.Pagination.TakeFirst;
            return GetFirstOrDefault(query, cancellationToken);
        }

        public Task<DailySalesReport[]> GetAsync(string fiscalName, NumericInterval interval, CancellationToken cancellationToken)
        {
            var query = CreateQuery(fiscalName);
            // Both ends are inclusive: From 3 and To 5 returns the closed reports numbered 3, 4
            // and 5.
            query.Filter.Number.GreaterThanOrEqual(interval.From).LessThanOrEqual(interval.To);
            return Get(query, cancellationToken);
        }

        public Task<DailySalesReport[]> GetAsync(string fiscalName, DateTimeInterval interval, CancellationToken cancellationToken)
        {
            var query = CreateQuery(fiscalName);
            // The bounds are used as given and are both inclusive, with no truncation to whole
            // days.
            query.Filter.CloseDate.GreaterThanOrEqual(interval.From).LessThanOrEqual(interval.To);
            return Get(query, cancellationToken);
        }

        public Task<DailySalesReport> GetLastOrDefaultAsync(string fiscalName, CancellationToken cancellationToken)
        {
            var query = CreateQuery(fiscalName);            
            // Sorting by number from highest down and taking the first gives the latest closed
            // report, or null when the fiscal has none.
            query.Sort.SortDescending("Number");
            query.Pagination = CyroRex.Data.Pagination.TakeFirst;

            return GetFirstOrDefault(query, cancellationToken);
        }

        private async Task<DailySalesReport> GetFirstOrDefault(DailySalesReportQuery query, CancellationToken cancellationToken)
        {
            return (await Get(query, cancellationToken).ConfigureAwait(false)).FirstOrDefault();
        }

        private async Task<DailySalesReport[]> Get(DailySalesReportQuery query, CancellationToken cancellationToken)
        {
            var result = await dsrs.GetAll(query, cancellationToken).ConfigureAwait(false);
            return result.Items.Select(DailySalesReport.Create).ToArray();
        }

        private DailySalesReportQuery CreateQuery(string fiscalName)
        {
            var query = new DailySalesReportQuery
            {
                Filter = new DailySalesReportQueryFilter()
            };

            query.Filter.FiscalName.Equal(fiscalName);
            // Because every public lookup builds on this query, open reports are never returned.
            query.Filter.IsClosed.Value = true;

            return query;
        }
    }
}
