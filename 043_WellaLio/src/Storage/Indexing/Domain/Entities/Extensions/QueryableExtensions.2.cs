/*
 * Extension methods that narrow Entity Framework Core queries over memory, date, cash-register and
 * registration models, and async methods that run those queries. The filter methods only add
 * Where, Skip or Take clauses and return a query that has not yet run, so they can be chained
 * before one terminal method executes it. Each filter first converts its argument into the stored
 * form, such as a string, an int, a converted date or separate receipt parts, so the lambda only
 * compares a column with a captured value. The last-address lookups sort by Address in descending
 * order and take the first row. FindLastMemoryPointerAsync supplies both
 * FindLastReservedAddressAsync and the two FindLastMemoryEntryPointerAsync overloads.
 */
using System;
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
        /// Runs a single AnyAsync query. It returns true when at least one row has exactly this
        /// address, and false for an empty source.
        /// </summary>
        public static async Task<bool> ExistsWithAddressAsync(this IQueryable<IMemoryQueryableModel> self, uint address, CancellationToken cancellationToken)
        {
            var result = await self
                .AnyAsync(i => i.Address == address, cancellationToken)
                .ConfigureAwait(false);

            return result;
        }

        /// <summary>
        /// Projects only the Address column, sorts it in descending order and takes the first
        /// value, which is the largest address. For an empty source the result is the default value
        /// of the address type.
        /// </summary>
        public static async Task<uint?> FindLastAddressAsync(this IQueryable<IMemoryQueryableModel> self, CancellationToken cancellationToken)
        {
            var result = await self
                .Select(i => i.Address)
                .OrderByDescending(i => i)
                .FirstOrDefaultAsync(cancellationToken)
                .ConfigureAwait(false);

            return result;
        }

        /// <summary>
        /// Same as the overload above, but limited first to one cash register. Because the method
        /// is async, a null code makes the returned task fail with the ArgumentNullException thrown
        /// by WithCashRegisterCode.
        /// </summary>
        public static async Task<uint?> FindLastAddressAsync<TEntry>(this IQueryable<TEntry> self, ORPCode cashRegisterCode, CancellationToken cancellationToken)
            where TEntry : ICashRegisterCodeQueryableModel, IMemoryQueryableModel
        {
            var result = await self
                .WithCashRegisterCode(cashRegisterCode)
                .Select(i => i.Address)
                .OrderByDescending(i => i)
                .FirstOrDefaultAsync(cancellationToken)
                .ConfigureAwait(false);

            return result;
        }

        /// <summary>
        /// Returns LastBlockAddress of the pointer built for the highest-address entry that has
        /// blocks. It returns null when no entry has a BlocksCount above zero.
        /// </summary>
        public static async Task<uint?> FindLastReservedAddressAsync<TModel>(this IQueryable<TModel> self, CancellationToken cancellationToken)
            where TModel : IMemoryQueryableModel
        {
            var memoryPointer = await self
                .FindLastMemoryPointerAsync(cancellationToken)
                .ConfigureAwait(false);

            return memoryPointer?.LastBlockAddress;
        }

        /// <summary>
        /// Rows with zero blocks are skipped, so the pointer always describes an entry that takes
        /// up space. The anonymous projection keeps the query to the Address and BlocksCount
        /// columns.
        /// </summary>
        public static async Task<WormMemoryPointer?> FindLastMemoryPointerAsync<TModel>(this IQueryable<TModel> self, CancellationToken cancellationToken)
            where TModel : IMemoryQueryableModel
        {
            var result = await self
                .Select(i => new { Address = i.Address, BlocksCount = i.BlocksCount })
                .Where(i => i.BlocksCount > 0)
                .OrderByDescending(i => i.Address)
                .FirstOrDefaultAsync(cancellationToken)
                .ConfigureAwait(false);

            // The projected row is an anonymous class, so null means no row matched and the caller
            // gets an empty nullable pointer.
            return (result == null) ? new WormMemoryPointer?() : new WormMemoryPointer(result.Address, result.BlocksCount);
        }

        /// <summary>
        /// Wraps the last Identity pointer with MemoryEntryType.Identity. When there is no pointer,
        /// null passes through unchanged.
        /// </summary>
        public static async Task<WormMemoryEntryPointer?> FindLastMemoryEntryPointerAsync(this IQueryable<Identity> self, CancellationToken cancellationToken)
        {
            var result = await self
                .FindLastMemoryPointerAsync(cancellationToken)
                .ConfigureAwait(false);

            return (result == null) ? new WormMemoryEntryPointer?() : new WormMemoryEntryPointer(result.Value, MemoryEntryType.Identity);
        }

        /// <summary>
        /// Same as the Identity overload, but the pointer is tagged MemoryEntryType.Unknown.
        /// </summary>
        public static async Task<WormMemoryEntryPointer?> FindLastMemoryEntryPointerAsync(this IQueryable<Unknown> self, CancellationToken cancellationToken)
        {
            var result = await self
                .FindLastMemoryPointerAsync(cancellationToken)
                .ConfigureAwait(false);

            return (result == null) ? new WormMemoryEntryPointer?() : new WormMemoryEntryPointer(result.Value, MemoryEntryType.Unknown);
        }

        /// <summary>
        /// Skip is added only for positive values, so zero or negative values add no clause. Take
        /// is added only when it is set. Skip comes before Take, so Skip 20 with Take 10 returns
        /// rows 21 to 30.
        /// </summary>
        public static IQueryable<TModel> Paginate<TModel>(this IQueryable<TModel> self, Pagination pagination)
            where TModel : class
        {
            if (pagination.Skip > 0)
            {
                self = self.Skip(pagination.Skip);
            }

            if (pagination.Take.HasValue)
            {
                self = self.Take(pagination.Take.Value);
            }

            return self;
        }

        /// <summary>
        /// Each row is projected to the count of the whole unpaged source, and then the page is
        /// cut. One query therefore gives both the page size (the array length) and the total. For
        /// example, 25 rows with Skip 20 and Take 10 give 5 elements that each carry 25, which
        /// produces QueryCountResult(5, 25).
        /// </summary>
        public static async Task<QueryCountResult> CountAsync<TModel>(this IQueryable<TModel> self, Pagination pagination, CancellationToken cancellationToken)
        {
            var result = await self
                .Select(i => new { TotalCount = self.Count() })
                .Paginate(pagination)
                .ToArrayAsync(cancellationToken)
                .ConfigureAwait(false);

            // The total is read from the first row of the page. An empty page, such as Skip 30
            // over 25 rows, therefore reports a total of 0 even though the source has rows.
            var totalCount = result.FirstOrDefault()?.TotalCount ?? 0;

            return new QueryCountResult(result.Length, totalCount);
        }

        /// <summary>
        /// A null range throws at call time, and an unbounded range leaves the query as it is. Each
        /// bound that is present adds an inclusive comparison against Date.
        /// </summary>
        public static IQueryable<TModel> WithDate<TModel>(this IQueryable<TModel> self, DateTimeOffsetRange range)
            where TModel : IDateQueryableModel
        {
            if (range == null)
            {
                throw new ArgumentNullException(nameof(range));
            }

            if (!range.IsUnbounded())
            {
                if (range.From.HasValue)
                {
                    // The bound is converted once with DateToLongConverter, outside the
                    // expression, so the query compares Date against this precomputed value.
                    var rawValue = DateToLongConverter.Convert(range.From.Value);

                    self = self
                        .Where(m => m.Date >= rawValue);
                }

                if (range.To.HasValue)
                {
                    var rawValue = DateToLongConverter.Convert(range.To.Value);

                    self = self
                        .Where(m => m.Date <= rawValue);
                }
            }

            return self;
        }

        /// <summary>
        /// Matches the code's string form exactly. A null code throws straight away, because this
        /// method is not async.
        /// </summary>
        public static IQueryable<TModel> WithCashRegisterCode<TModel>(this IQueryable<TModel> self, ORPCode orpCode)
             where TModel : ICashRegisterCodeQueryableModel
        {
            if (orpCode == null)
            {
                throw new ArgumentNullException(nameof(orpCode));
            }

            var rawValue = orpCode.ToString();

            return self
                .Where(m => m.CashRegisterCode == rawValue);
        }

        /// <summary>
        /// A null type adds no filter. Both sides are compared as int, so the enum is matched by
        /// its numeric value.
        /// </summary>
        public static IQueryable<TModel> WithType<TModel>(this IQueryable<TModel> self, RegistrationType? registrationType)
            where TModel : IRegistrationTypeQueryableModel
        {
            if (registrationType.HasValue)
            {
                var rawValue = (int)registrationType.Value;

                self = self
                    .Where(m => (int)m.Type == rawValue);
            }

            return self;
        }


        /// <summary>
        /// The receipt id is split into number, month and year. A row matches only when all three
        /// parts are equal.
        /// </summary>
        public static IQueryable<TModel> WithReceiptId<TModel>(this IQueryable<TModel> self, ReceiptId receiptId)
            where TModel : IReceiptIdQueryableModel
        {
            var number = receiptId.Number.ToUInt32();
            var month = receiptId.Month.ToByte();
            var year = receiptId.Year.ToUInt16();

            self = self
                .Where(i =>
                    i.ReceiptNumber == number
                    && i.ReceiptNumberMonth == month
                    && i.ReceiptNumberYear == year);

            return self;
        }

        /// <summary>
        /// Guid.ToString() gives the lowercase hyphenated format, so stored UUID values match only
        /// if they use that same text form.
        /// </summary>
        public static IQueryable<TModel> WithUuid<TModel>(this IQueryable<TModel> self, Guid uuid)
            where TModel : IRegistrationUuidQueryableModel
        {
            var rawValue = uuid.ToString();

            return self
                .Where(m => m.UUID == rawValue);
        }

        /// <summary>
        /// Compares InternalId with the Guid in the same lowercase hyphenated string form.
        /// </summary>
        public static IQueryable<TModel> WithInternalId<TModel>(this IQueryable<TModel> self, Guid uuid)
            where TModel : IRegistrationInternalIdQueryableModel
        {
            var rawValue  = uuid.ToString();

            return self
                .Where(m => m.InternalId == rawValue);
        }

        /// <summary>
        /// A null id leaves rawValue null. The filter then selects rows whose ExternalId is null
        /// instead of being skipped.
        /// </summary>
        public static IQueryable<TModel> WithExternalId<TModel>(this IQueryable<TModel> self, ID externalId)
            where TModel : IRegistrationExternalIdQueryableModel
        {
            var rawValue = externalId?.ToString();

            return self
                .Where(m => m.ExternalId == rawValue);
        }

        public static IQueryable<TModel> WithOriginUuid<TModel>(this IQueryable<TModel> self, Guid originUuid)
            where TModel : IRegistrationOriginUuidQueryableModel
        {
            var rawValue = originUuid.ToString();

            return self
                .Where(m => m.OriginUUID == rawValue);
        }

        /// <summary>
        /// The opposite of WithOriginUuid: keeps every row whose OriginUUID text differs from this
        /// Guid.
        /// </summary>
        public static IQueryable<TModel> WithOriginUuidOtherThan<TModel>(this IQueryable<TModel> self, Guid originUuid)
            where TModel : IRegistrationOriginUuidQueryableModel
        {
            var rawValue = originUuid.ToString();

            return self
                .Where(m => m.OriginUUID != rawValue);
        }
    }
}
