/*
 * Filters a sequence of registration request/response exchanges by a filter's optional criteria,
 * then counts and pages the matches into a query result. ApplyFilter starts from the whole source
 * and adds one LINQ Where (or OfType) stage for each criterion that is set, so an unset criterion
 * filters nothing. ToQueryResult runs that filter, takes the match count before paging, and then
 * applies the query's pagination.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Extensions;
using WellaLio;

namespace Adapters
{
    internal static class RegistrationFilterExtensions
    {
        internal static IEnumerable<RegistrationRecordExchange> ApplyFilter(this RegistrationFilter filter, IEnumerable<RegistrationRecordExchange> source)
        {
            if (filter == null)
                throw new ArgumentNullException(nameof(filter));

            if (source == null)
                throw new ArgumentNullException(nameof(source));

            // Fields
            Guid? id = filter.Id;
            ID externalId = filter.ExternalId;
            RegistrationRecordProcessStatus? status = filter.ProcessStatus;
            ORPCode cashRegisterCode = filter.CashRegisterCode;
            DateTimeOffsetRange date = filter.Date; // RegistrationRequest.CreateDate
            ReceiptNumberRange receiptNumber = filter.ReceiptNumber; // Request.Data.ReceiptNumber

            // Filter
            if (id != null)
                source = source.Where(item => item.RequestRecord.Request.Id == id.Value);
            if (externalId != null)
                source = source.Where(item => item.RequestRecord.Request.ExternalId == externalId);
            if (status != null)
                source = source.Where(item => MatchesProcessStatus(item, status.Value));
            if (cashRegisterCode != null)
                source = source.Where(item => ORPCode.Equals(item.RequestRecord.Request.Data.CashRegisterCode, cashRegisterCode));
            // For the From bound, the request must be created at or after From, and so must the
            // response if one exists. With From 10:00, a request at 10:05 with no response passes,
            // and so does a request at 10:05 with a response at 10:06.
            if (date != null && date.From.HasValue)
                source = source.Where(item => item.RequestRecord.CreateDate >= date.From.Value &&
                    (item.ResponseRecord == null || item.ResponseRecord.CreateDate >= date.From.Value));
            if (date != null && date.To.HasValue)
                source = source.Where(item => item.RequestRecord.CreateDate <= date.To.Value &&
                    (item.ResponseRecord == null || item.ResponseRecord.CreateDate <= date.To.Value));
            // OfType drops every exchange that is not a ReceiptRegistrationRecordExchange, so a
            // set receipt range removes non-receipt exchanges even if they meet all other
            // criteria.
            if (receiptNumber?.IsSpecified() is true)
                source = source.OfType<ReceiptRegistrationRecordExchange>().Where(item => receiptNumber.Contains(item.RequestRecord.Request.Data.ReceiptNumber));

            return source;
        }

        /// <summary>
        /// Unfinished means no response record or a null Response, and Failed means a present but
        /// unsuccessful response. Unprocessed and Processed split on whether a response record
        /// exists and is successful. Any other enum value throws NotImplementedException.
        /// </summary>
        internal static bool MatchesProcessStatus(RegistrationRecordExchange item, RegistrationRecordProcessStatus value)
        {
            switch (value)
            {
                case RegistrationRecordProcessStatus.Unprocessed:
                    return item.ResponseRecord == null || !item.ResponseRecord.Response.IsSuccessful;
                case RegistrationRecordProcessStatus.Unfinished:
                    return item.ResponseRecord?.Response == null;
                case RegistrationRecordProcessStatus.Processed:
                    return item.ResponseRecord != null && item.ResponseRecord.Response.IsSuccessful;
                case RegistrationRecordProcessStatus.Failed:
                    return item.ResponseRecord?.Response != null && !item.ResponseRecord.Response.IsSuccessful;
                default:
                    throw new NotImplementedException();
            }
        }
    }

    internal static class RegistrationQueryExtensions
    {
        public static QueryResult<RegistrationRecordExchange> ToQueryResult(this RegistrationQuery query, IEnumerable<RegistrationRecordExchange> source)
        {
            // A null query.Filter is not checked here, but ApplyFilter then throws
            // ArgumentNullException for it.
            if (query == null)
                throw new ArgumentNullException(nameof(query));

            // Filtering
            var filtered = query.Filter.ApplyFilter(source).ToReadOnlyCollection();
            // Counted before pagination, so totalCount covers every match, not just the returned
            // page.
            var totalCount = filtered.Count;

            // Pagination
            var paginated = query.Pagination.ApplyTo(filtered).ToReadOnlyCollection();

            // Holds the page items, the page size actually returned, and the total number of
            // matches.
            var result = new QueryResult<RegistrationRecordExchange>(paginated, paginated.Count, totalCount);

            return result;
        }
    }
}
