/*
 * RegistrationRequest-specific filters, which Apply combines with a "latest sending per origin"
 * join, plus generic terminal helpers that run queries into lists, sets, distinct codes and paged
 * results with totals. When a RegistrationRequest query could use both these non-generic overloads
 * and the generic ones in the other part of the class, C# overload resolution chooses these.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;

using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using WellaLio.Infrastructure.Storage.Core.Domain;
using WellaLio.Infrastructure.Storage.Core.Memory.Domain;
using WellaLio.Infrastructure.Storage.Core.Extensions;
using WellaLio.Storage.Indexing.Domain.Helpers;


namespace WellaLio.Storage.Indexing.Domain.Entities.Extensions
{
    internal static partial class QueryableExtensions
    {
        /// <summary>
        /// The grouped query is built from the unfiltered source, so each OriginUUID's highest
        /// SendingCount covers all its requests. The final join then keeps only filtered requests
        /// that equal that maximum. For example, if origin A has sendings 1 and 2 and the filters
        /// exclude sending 2, sending 1 does not match the maximum of 2, so A does not appear at
        /// all.
        /// </summary>
        internal static IQueryable<RegistrationRequest> Apply(this IQueryable<RegistrationRequest> self, RegistrationFilter filter)
        {
            var queryable = self
                .GroupBy(i => i.OriginUUID, (originUUID, requests) => new { OriginUUID = originUUID, SendingCount = requests.Max(x => x.SendingCount) });

            // A specified receipt-number range takes precedence and filter.Type is ignored. When
            // the range is bounded, WithReceiptNumber itself restricts the query to Receipt
            // requests.
            if (filter.ReceiptNumber?.IsSpecified() ?? false)
            {
                self = self.WithReceiptNumber(filter.ReceiptNumber);
            }
            else
            {
                self = self.WithType(filter.Type);
            }


            if (filter.CashRegisterCode != null)
            {
                self = self.WithCashRegisterCode(filter.CashRegisterCode);
            }

            if (filter.Date != null)
            {
                self = self.WithDate(filter.Date);
            }

            if (filter.Id.HasValue)
            {
                self = self.WithInternalId(filter.Id.Value);
            }

            if (filter.ExternalId != null)
            {
                self = self.WithExternalId(filter.ExternalId);
            }

            // A null ProcessStatus adds no filter.
            self = self.WithRequestProcessStatus(filter.ProcessStatus);

            // Both key selectors build anonymous types with the same property names and types.
            // This is needed for the composite keys to compare as equal.
            return self.Join(
                queryable, 
                request => new { OriginUUID = request.OriginUUID, SendingCount = request.SendingCount }, 
                r => new { OriginUUID = r.OriginUUID, SendingCount = r.SendingCount }, 
                (request, r) => request
            );
        }

        public static IQueryable<RegistrationRequest> WithType(this IQueryable<RegistrationRequest> self, RegistrationType? registrationType)
        {
            if (registrationType.HasValue)
            {
                // Compares the nullable enum directly, and only after HasValue has been checked,
                // so a null type never becomes a filter.
                self = self.Where(m => m.Type == registrationType);
            }

            return self;
        }

        public static IQueryable<RegistrationRequest> WithCashRegisterCode(this IQueryable<RegistrationRequest> self, ORPCode orpCode)
        {
            if (orpCode == null)
            {
                throw new ArgumentNullException(nameof(orpCode));
            }

            var rawValue = orpCode.ToString();

            return self
                .Where(m => m.CashRegisterCode == rawValue);
        }

        public static IQueryable<RegistrationRequest> WithInternalId(this IQueryable<RegistrationRequest> self, Guid uuid)
        {
            var rawValue  = uuid.ToString();

            return self
                .Where(m => m.InternalId == rawValue);
        }

        public static IQueryable<RegistrationRequest> WithExternalId(this IQueryable<RegistrationRequest> self, ID externalId)
        {
            var rawValue = externalId?.ToString();

            return self
                .Where(m => m.ExternalId == rawValue);
        }

        /// <summary>
        /// A null range throws and an unbounded range adds nothing. Otherwise the query is limited
        /// to Receipt requests and each request is cast to ReceiptRegistrationRequest to reach
        /// ReceiptNumber. Both bounds are inclusive, so From 5 and To 9 keep receipts 5 to 9.
        /// </summary>
        public static IQueryable<RegistrationRequest> WithReceiptNumber(this IQueryable<RegistrationRequest> self, ReceiptNumberRange range)
        {
            if (range == null)
            {
                throw new ArgumentNullException(nameof(range));
            }

            if (!range.IsUnbounded())
            {
                self = self.WithType(RegistrationType.Receipt);

                if (range.From.HasValue)
                {
                    var rawValue = (uint)range.From.Value;

                    self = self
                        .Where(m => ((ReceiptRegistrationRequest)m).ReceiptNumber >= rawValue);
                }

                if (range.To.HasValue)
                {
                    var rawValue = (uint)range.To.Value;

                    self = self
                        .Where(m => ((ReceiptRegistrationRequest)m).ReceiptNumber <= rawValue);
                }
            }

            return self;
        }

        /// <summary>
        /// Fetches the distinct code strings in one query. The Select that wraps them in ORPCode
        /// runs lazily over the list, so each enumeration creates new ORPCode objects.
        /// </summary>
        internal static async Task<IEnumerable<ORPCode>> GetAllCashRegisterCodesAsync(this IQueryable<ICashRegisterCodeQueryableModel> self, CancellationToken cancellationToken)
        {
            var entries = await self
                .Select(i => i.CashRegisterCode)
                .Distinct()
                .ToListAsync(cancellationToken)
                .ConfigureAwait(false);

            return entries.Select(i => new ORPCode(i));
        }

        /// <summary>
        /// Returns the row with the latest Date for this cash register, or the default value when
        /// there is none. Because the method is async, a null code makes the returned task fail
        /// rather than throwing at call time.
        /// </summary>
        internal static async Task<TEntry> FindLatestByCashRegisterCodeAsync<TEntry>(this IQueryable<TEntry> self, ORPCode cashRegisterCode, CancellationToken cancellationToken)
            where TEntry : IDateQueryableModel, ICashRegisterCodeQueryableModel
        {
            if (cashRegisterCode == null)
            {
                throw new ArgumentNullException(nameof(cashRegisterCode));
            }

            var query = self
                .WithCashRegisterCode(cashRegisterCode);

            return await query
                .OrderByDescending(i => i.Date)
                .FirstOrDefaultAsync(cancellationToken)
                .ConfigureAwait(false);
        }

        /// <summary>
        /// Loads every address from the source into memory and then keeps only the given entries
        /// whose address is not in that list. The result is a deferred sequence over entries, so
        /// the check runs each time it is enumerated. Entries that share a new address are all
        /// kept.
        /// </summary>
        public static async Task<IEnumerable<TEntry>> GetNewEntriesByAddressAsync<TEntry>(this IQueryable<TEntry> self, IEnumerable<TEntry> entries, CancellationToken cancellationToken)
            where TEntry : IMemoryQueryableModel
        {
            var selfByAddress = await self
                .Select(i => i.Address)
                .ToListAsync(cancellationToken)
                .ConfigureAwait(false);

            entries = entries.Where(i => !selfByAddress.Contains(i.Address));

            return entries;
        }

        /// <summary>
        /// Pagination.All loads every row, and the result carries no separate counts. Any other
        /// pagination uses the same in-query total count as CountAsync, so an empty page again
        /// reports a total of 0.
        /// </summary>
        public static async Task<QueryResult<T>> PaginateAsync<T>(this IQueryable<T> self, Pagination pagination, CancellationToken cancellationToken = default(CancellationToken))
        {
            if (pagination == Pagination.All)
            {
                IReadOnlyList<T> entries = await self
                    .ToReadOnlyListAsync(cancellationToken)
                    .ConfigureAwait(false);

                return new QueryResult<T>(entries);
            }
            else
            {
                var entriesWithCount = await self
                    .Select(i => new { Item = i, TotalCount = self.Count() })
                    .Paginate(pagination)
                    .ToListAsync(cancellationToken)
                    .ConfigureAwait(false);

                var returnCount = entriesWithCount.Count;
                var totalCount = entriesWithCount.FirstOrDefault()?.TotalCount ?? 0;

                return new QueryResult<T>(entriesWithCount.Select(i => i.Item).ToList().AsReadOnly(), returnCount, totalCount);
            }
        }

        /// <summary>
        /// Loads every row first, and then items that the comparer treats as equal collapse into
        /// one set entry.
        /// </summary>
        public static async Task<HashSet<T>> ToHashSetAsync<T>(this IQueryable<T> self, IEqualityComparer<T> equalityComparer, CancellationToken cancellationToken = default(CancellationToken))
        {
            var items = await self
                .ToListAsync(cancellationToken)
                .ConfigureAwait(false);

            return new HashSet<T>(items, equalityComparer);
        }

        public static async Task<IReadOnlyList<T>> ToReadOnlyListAsync<T>(this IQueryable<T> self, CancellationToken cancellationToken = default(CancellationToken))
        {
            var result = await self
                .ToListAsync(cancellationToken)
                .ConfigureAwait(false);

            return result.AsReadOnly();
        }

        /// <summary>
        /// The projection is a delegate that runs in memory after all rows are loaded, so it does
        /// not reduce the columns or rows that are fetched.
        /// </summary>
        public static async Task<IReadOnlyList<U>> ToReadOnlyListAsync<T, U>(this IQueryable<T> self, Func<T, U> projection, CancellationToken cancellationToken = default(CancellationToken))
        {
            var result = await self
                .ToListAsync(cancellationToken)
                .ConfigureAwait(false);

            return result
                .Select(projection)
                .ToReadOnlyList();
        }
    }
}
