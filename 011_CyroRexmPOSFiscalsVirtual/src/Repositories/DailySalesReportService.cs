using System;
using System.Threading;
using System.Threading.Tasks;
using CyroRex.mPOS.Core.Models.Queries;
using CyroRex.mPOS.Fiscals.Virtual.Models;
using CyroRex.NData.Extensions;
using CyroRex.Data;
using CyroRex.Data.Querying;

namespace CyroRex.mPOS.Fiscals.Virtual.Repositories
{
    internal class DailySalesReportService : IDailySalesReportService
    {
        private readonly string fiscalName;
        private readonly IDailySalesReportRepository dsrs;

        public DailySalesReportService(string fiscalName, IDailySalesReportRepository dsrs)
        {
            // Unlike the other scoped services, this one does not reject a null or empty fiscal
            // name; the name is passed straight into every query filter.
            this.fiscalName = fiscalName;
            this.dsrs = dsrs ?? throw new ArgumentNullException(nameof(dsrs));
        }

        /// <summary>
        /// Gets the daily sales report by specified number.
        /// </summary>
        /// <param name="number">The daily sales report number.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The daily sales report object if qureried value is match, otherwise <see langword="null"/>.
        /// </returns>
        public Task<DailySalesReport> Get(uint number, CancellationToken cancellationToken)
        {
            var query = CreateQuery();
            query.Filter.Number.Equal(number);

            return GetFirstOrDefault(query, cancellationToken);
        }

        /// <summary>
        /// Gets the daily sales report by specified close date.
        /// </summary>
        /// <param name="dsrCloseDate">The daily sales report close date.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The daily sales report object if qureried value is match, otherwise <see langword="null"/>.
        /// </returns>
        public Task<DailySalesReport> Get(DateTime dsrCloseDate, CancellationToken cancellationToken)
        {
            // Reports are matched by calendar day. For a close date of 14:30, the search runs from
            // midnight that day to midnight the next day.
            DateTime day = dsrCloseDate.Date;
            DateTime nextDay = day.AddDays(1);

            var query = CreateQuery();
            // Both bounds are inclusive, so a report closed exactly at the next midnight also
            // matches. The ascending sort then returns the earlier report.
            query.Filter.CloseDate.GreaterThanOrEqual(day).LessThanOrEqual(nextDay); // because the close date have fractions of seconds
            query.Sort.SortAscending("FiscalInfo.CloseDate"); // in case the date filter returns multiple DSR's
            query.Pagination = Pagination.TakeFirst;

            return GetFirstOrDefault(query, cancellationToken);
        }

        /// <summary>
        /// Gets daily sales reports by specified interval.
        /// </summary>
        /// <param name="interval">The interval containing number.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The daily sales reports object if qureried value is meet specified criteria, otherwise empty <see cref="Array"/>.
        /// </returns>
        public Task<DailySalesReport[]> Get(NumericInterval interval, CancellationToken cancellationToken)
        {
            var query = CreateQuery();
            // Both interval ends are inclusive. From 3 to 5 returns reports 3, 4 and 5, and an
            // empty interval returns an empty array.
            query.Filter.Number.GreaterThanOrEqual(interval.From).LessThanOrEqual(interval.To);

            return Get(query, cancellationToken);
        }

        /// <summary>
        /// Gets daily sales reports by specified interval.
        /// </summary>
        /// <param name="interval">The interval containing date and time.</param>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The daily sales reports object if qureried value is meet specified criteria, otherwise empty <see cref="Array"/>.
        /// </returns>
        public Task<DailySalesReport[]> Get(DateTimeInterval interval, CancellationToken cancellationToken)
        {
            var query = CreateQuery();
            query.Filter.CloseDate.GreaterThanOrEqual(interval.From).LessThanOrEqual(interval.To);

            return Get(query, cancellationToken);
        }

        /// <summary>
        /// Gets the last daily sales report.
        /// </summary>
        /// <param name="cancellationToken">The cancellation token.</param>
        /// <returns>
        /// The daily sales report object if qureried value is match, otherwise <see langword="null"/>.
        /// </returns>
        public Task<DailySalesReport> GetLast(CancellationToken cancellationToken)
        {
            var query = CreateQuery();
            // The highest number counts as the last report, whatever its close date.
            query.Sort.SortDescending("Number");
            query.Pagination = Pagination.TakeFirst;

            return GetFirstOrDefault(query, cancellationToken);
        }

        private async Task<DailySalesReport> GetFirstOrDefault(DailySalesReportQuery query, CancellationToken cancellationToken)
        {
            var result = await Get(query, cancellationToken);

            return System.Linq.Enumerable.FirstOrDefault(result);
        }

        private async Task<DailySalesReport[]> Get(DailySalesReportQuery query, CancellationToken cancellationToken)
        {
            var result = await dsrs.GetAll(query, cancellationToken);

            // Repository items are converted into domain reports; the page returned by GetAll
            // limits how many come back.
            return System.Linq.Enumerable.ToArray(System.Linq.Enumerable.Select(result.Items, DailySalesReport.Create));
        }

        /// <summary>
        /// Every query is limited to closed reports of this fiscal, so the open current report
        /// never appears in these results.
        /// </summary>
        private DailySalesReportQuery CreateQuery()
        {
            var query = new DailySalesReportQuery();
            query.Filter = new DailySalesReportQueryFilter();
            query.Filter.FiscalName.Equal(fiscalName);
            query.Filter.IsClosed.Value = true;

            return query;
        }
    }
}
