/*
 * Stores and queries an index of registration requests and their responses, using an Entity
 * Framework Core context that each public method creates and disposes itself. Most lookups are
 * LINQ queries over request and response sets, filtered by cash register code, type, address or
 * receipt number. Three lookups run raw SQL that groups requests by OriginUUID. Writes start at
 * the single-entry InsertAsync, go through the options overload into the batch InsertAsync, and
 * then into ApplyAsync, inside a transaction that the caller supplies or that the batch method
 * opens. Optional validation and issue resolution decide the delta, and ApplyAsync writes it and
 * copies the generated Ids back onto the caller's entries.
 */
using EFCore.BulkExtensions;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Storage;
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Exceptions;
using WellaLio.Infrastructure.Storage.Core;
using WellaLio.Infrastructure.Storage.Core.Domain;
using WellaLio.Infrastructure.Storage.Core.Extensions;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Domain.Entities;
using WellaLio.Storage.Indexing.Domain.Entities.Extensions;
using WellaLio.Storage.Indexing.Exceptions;
using WellaLio.Storage.Indexing.Extensions;
using RegistrationRequest = WellaLio.Storage.Indexing.Domain.Entities.RegistrationRequest;
using RegistrationResponse = WellaLio.Storage.Indexing.Domain.Entities.RegistrationResponse;
using WellaLio.Storage.Indexing.Helpers;

namespace WellaLio.Storage.Indexing.Services
{
    internal sealed class RegistrationEntryService : EntryService
    {
        /// <summary>
        /// Source of a fresh context for every call; no context outlives a method, except the one
        /// ApplyAsync and ResolveValidationIssuesAsync receive from the batch InsertAsync.
        /// </summary>
        private readonly IDatabaseContextFactory contextFactory;

        public RegistrationEntryService(IDatabaseContextFactory contextFactory)
        {
            this.contextFactory = contextFactory ?? throw new ArgumentNullException(nameof(contextFactory));
        }

        /// <summary>
        /// The filter is applied before counting, so the count covers only matching requests; how
        /// the pagination shapes the result is decided by the CountAsync extension.
        /// </summary>
        public async Task<QueryCountResult> CountAsync(RegistrationQuery query, CancellationToken cancellationToken)
        {
            using (var db = contextFactory.Create())
                return await db.RegistrationRequests.Apply(query.Filter).CountAsync(query.Pagination, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Response is eagerly loaded because the projection is asked to include navigation
        /// properties. The descending Address order puts the highest address first before paging.
        /// </summary>
        public async Task<QueryResult<RegistrationRequestEntry>> FindRegistrationsAsync(RegistrationQuery query, CancellationToken cancellationToken)
        {
            using (var db = contextFactory.Create())
            {
                return (await db.RegistrationRequests.Apply(query.Filter)
                    .Include(i => i.Response)
                    .OrderByDescending(i => i.Address)
                    .PaginateAsync(query.Pagination, cancellationToken)
                    .ConfigureAwait(false))
                    .Project(i => i.ToRegistrationRequestEntry(true));
            }
        }

        /// <summary>
        /// The subquery keeps only OriginUUID groups in which no request has IsProcessed set, with
        /// NULL counted as 0. The left join then attaches any response to the chosen request.
        /// </summary>
        public async Task<IReadOnlyList<RegistrationRequestUuidOriginUuidPair>> FindUnprocessedRegistrationRequestOriginUuidUuidPairsAsync(CancellationToken cancellationToken)
        {
            using (var db = contextFactory.Create())
            {
                // IsValid is true when the joined response is missing (NULL coalesces to 0) or is
                // unprocessed. A processed response on a request whose group has no processed
                // request yields false.
                const string query =
                    @"SELECT COALESCE(res.IsProcessed, 0) = 0 AS IsValid, req.UUID, req.OriginUUID FROM (
                          SELECT UUID, OriginUUID FROM Requests GROUP BY OriginUUID HAVING MAX(COALESCE(IsProcessed, 0)) = 0) AS req
                          LEFT JOIN Responses AS res ON req.UUID = res.RequestUUID";

                using (var command = new DbCommandBuilder(db.Database.GetDbConnection(), query).Build())
                {
                    // The command runs on the context's raw connection outside EF query execution,
                    // so the connection has to be opened explicitly before executing.
                    await command.Connection.OpenAsync(cancellationToken).ConfigureAwait(false);
                    var reader = await command.ExecuteReaderAsync(cancellationToken).ConfigureAwait(false);
                    List<RegistrationRequestUuidOriginUuidPair> list = new List<RegistrationRequestUuidOriginUuidPair>();

                    while (reader.Read())
                    {
                        // Column 0 is IsValid. A single row where a response is processed but its
                        // request group is not aborts the whole read with
                        // IndexTableIntegrityException, and no partial list is returned.
                        if (!reader.GetBoolean(0))
                            throw new IndexTableIntegrityException("Dáta v tabuľke indexov sú neplatné.");

                        // Column order follows the SELECT list: 1 is the request UUID, 2 is the
                        // OriginUUID.
                        string uuid = reader.GetString(1);
                        string origin_uuid = reader.GetString(2);
                        RegistrationRequestUuidOriginUuidPair match = new RegistrationRequestUuidOriginUuidPair(uuid, origin_uuid);
                        list.Add(match);
                    }

                    return list.AsReadOnly();
                }
            }
        }

        /// <summary>
        /// Throws for a null code. It projects only Address, so a single column is read, and
        /// returns null when the register has no location requests. For example, addresses 3, 7 and
        /// 5 give 7.
        /// </summary>
        public async Task<uint?> FindLastLocationRequestAddressAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            if (cashRegisterCode == null)
                throw new ArgumentNullException(nameof(cashRegisterCode));

            using (var db = contextFactory.Create())
                return (await db.LocationRegistrationRequests.WithCashRegisterCode(cashRegisterCode).WithType(RegistrationType.Location)
                    .OrderByDescending(i => i.Address).Select(i => new { i.Address }).FirstOrDefaultAsync(cancellationToken).ConfigureAwait(false))?.Address;
        }

        /// <summary>
        /// Mirrors the request lookup on the response set: the highest Location-type response
        /// address for the register, or null when there is none.
        /// </summary>
        public async Task<uint?> FindLastLocationResponseAddressAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            if (cashRegisterCode == null)
                throw new ArgumentNullException(nameof(cashRegisterCode));

            using (var db = contextFactory.Create())
                return (await db.LocationRegistrationResponses.WithCashRegisterCode(cashRegisterCode).WithType(RegistrationType.Location)
                    .OrderByDescending(i => i.Address).Select(i => new { i.Address }).FirstOrDefaultAsync(cancellationToken).ConfigureAwait(false))?.Address;
        }

        /// <summary>
        /// For each OriginUUID group, the inner query keeps the row at the group's maximum
        /// SendingCount, provided its IsProcessed is NULL. The inner join drops requests that never
        /// got a response, and the outer GROUP BY req.ORP leaves at most one row per cash register
        /// code.
        /// </summary>
        public async Task<IReadOnlyList<RegistrationRequestEntry>> FindLatestFailedRegistrationsAsync(CancellationToken cancellationToken)
        {
            using (var db = contextFactory.Create())
            {
                // The aliases must match the property names of RegistrationRequestResponse,
                // because FromSqlRaw maps result columns to the entity by name.
                const string query =
                    @"SELECT
                        req.Id AS RequestId,
                        req.Address AS RequestAddress,
                        req.BlocksCount AS RequestBlocksCount,
                        req.Date AS RequestDate,
                        req.ORP AS RequestORP,
                        req.Type AS RequestType,
                        req.InternalId AS RequestInternalId,
                        req.ExternalId AS RequestExternalId,
                        req.UUID AS RequestUUID,
                        req.OriginUUID AS RequestOriginUUID,
                        req.SendingCount AS RequestSendingCount,
                        req.IsProcessed AS RequestIsProcessed,
                        req.ReceiptNumber AS RequestReceiptNumber,
                        req.ReceiptNumberMonth AS RequestReceiptNumberMonth,
                        req.ReceiptNumberYear AS RequestReceiptNumberYear,
                        res.Id AS ResponseId,
                        res.Address AS ResponseAddress,
                        res.BlocksCount AS ResponseBlocksCount,
                        res.Date AS ResponseDate,
                        res.ORP AS ResponseORP,
                        res.Type AS ResponseType,
                        res.RequestUUID AS ResponseRequestUUID,
                        res.IsProcessed AS ResponseIsProcessed
                        FROM (SELECT * FROM Requests GROUP BY OriginUUID HAVING SendingCount = MAX(SendingCount) AND IsProcessed IS NULL) AS req
                        INNER JOIN Responses as res ON req.UUID = res.RequestUUID
                        GROUP BY req.ORP";

                // No tracking is needed because the rows are converted straight into entries and
                // never saved.
                return (await db.Set<RegistrationRequestResponse>().FromSqlRaw(query).AsNoTracking().ToListAsync(cancellationToken).ConfigureAwait(false))
                    .Select(request => request.ToRegistrationRequestEntry()).ToReadOnlyList();
            }
        }

        /// <summary>
        /// Picks the Location-type request with the highest address for the register, together with
        /// its response. The result is null when none exists.
        /// </summary>
        public async Task<LocationRegistrationRequestEntry> FindLatestLocationRegistrationAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            if (cashRegisterCode == null)
                throw new ArgumentNullException(nameof(cashRegisterCode));

            using (var db = contextFactory.Create())
            {
                return (await db.LocationRegistrationRequests.Include(i => i.Response).WithCashRegisterCode(cashRegisterCode).WithType(RegistrationType.Location)
                    .OrderByDescending(i => i.Address).FirstOrDefaultAsync(cancellationToken).ConfigureAwait(false))?.ToLocationRegistrationRequestEntry(true);
            }
        }

        /// <summary>
        /// Throws for a null filter. The filter is converted once, and its Type drives both the
        /// grouping and the join.
        /// </summary>
        public async Task<IReadOnlyList<LocationRegistrationRequestEntry>> FindLatestLocationRegistrationsAsync(LocationRegistrationFilter filter, CancellationToken cancellationToken)
        {
            if (filter == null)
                throw new ArgumentNullException(nameof(filter));

            RegistrationFilter registrationFilter = filter.ToRegistrationFilter();

            using (var db = contextFactory.Create())
            {
                // Grouping finds the maximum Address per cash register code within the type. The
                // join back on (code, address) recovers the full request rows at those addresses,
                // giving one latest request per register.
                return (await db.RegistrationRequests.WithType(registrationFilter.Type)
                        .GroupBy(
                            i => i.CashRegisterCode,
                            (groupBy, requests) => new
                            {
                                CashRegisterCode = groupBy,
                                // vyber poslednú adresu v rámci jednej pokladnice
                                Address = requests.Max(x => x.Address)
                            }
                        )
                        .Join(db.RegistrationRequests.Where(request => request.Type == registrationFilter.Type),
                            r => new { r.CashRegisterCode, r.Address },
                            request => new { request.CashRegisterCode, request.Address },
                            (r, request) => request)
                        .Include(i => i.Response)

                        .ApplyWhenNotNull(registrationFilter.CashRegisterCode, (queryable, orp) => queryable.WithCashRegisterCode(orp))
                        .ApplyWhenNotNull(registrationFilter.Date, (queryable, range) => queryable.WithDate(range))
                        .ApplyWhenNotNull(registrationFilter.Id, (queryable, id) => queryable.WithInternalId(id))
                        .ApplyWhenNotNull(registrationFilter.ExternalId, (queryable, externalId) => queryable.WithExternalId(externalId))
                        .WithRequestProcessStatus(registrationFilter.ProcessStatus)

                        .ToListAsync(cancellationToken)
                        .ConfigureAwait(false))
                        .Select(entryDTO => entryDTO.ToRegistrationRequestEntry(true) as LocationRegistrationRequestEntry)
                        .ToReadOnlyList();
            }
        }

        /// <summary>
        /// Highest receipt request address for the register, with no type filter and no null check
        /// on the code. Returns null when the register has no receipt requests.
        /// </summary>
        public async Task<uint?> FindLastReceiptRequestAddressAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            using (var db = contextFactory.Create())
                return (await db.ReceiptRegistrationRequests.WithCashRegisterCode(cashRegisterCode).OrderByDescending(i => i.Address)
                    .Select(i => new { i.Address }).FirstOrDefaultAsync(cancellationToken).ConfigureAwait(false))?.Address;
        }

        /// <summary>
        /// Same as the request variant, but over receipt responses.
        /// </summary>
        public async Task<uint?> FindLastReceiptResponseAddressAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            using (var db = contextFactory.Create())
                return (await db.ReceiptRegistrationResponses.WithCashRegisterCode(cashRegisterCode).OrderByDescending(i => i.Address)
                    .Select(i => new { i.Address }).FirstOrDefaultAsync(cancellationToken).ConfigureAwait(false))?.Address;
        }

        /// <summary>
        /// Throws for a null code. Among the register's requests grouped by OriginUUID, it keeps
        /// groups whose IsProcessed values sum to 0 (NULL counts as 0). It returns the lowest
        /// Address that passes, or nothing when no group qualifies.
        /// </summary>
        public async Task<uint?> FindFirstUnprocessedRequestAddressAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            if (cashRegisterCode == null)
                throw new ArgumentNullException(nameof(cashRegisterCode));

            using (var db = contextFactory.Create())
            {
                const string query = @"SELECT req.Address
                            FROM Requests as req
                            WHERE req.ORP = @orp
                            GROUP BY req.OriginUUID
                            HAVING SUM(COALESCE(req.IsProcessed, 0)) = 0 AND SendingCount = MAX(SendingCount)
                            ORDER BY Address
                            LIMIT 1";

                // The code is passed as the @orp parameter through its string conversion instead
                // of being concatenated into the SQL text.
                using (var command = new DbCommandBuilder(db.Database.GetDbConnection(), query)
                    .AddParameter("@orp", (string)cashRegisterCode)
                    .Build())
                {
                    // The connection is opened by hand for the same reason as in the other raw
                    // command: EF is not executing it.
                    await command.Connection.OpenAsync(cancellationToken).ConfigureAwait(false);
                    return await command.ExecuteScalarAsync<uint?>(cancellationToken).ConfigureAwait(false);
                }
            }
        }

        /// <summary>
        /// Wraps one entry in a one-element array and runs it through the batch path with batch
        /// options built from the single-entry options. The batch result is then narrowed back to a
        /// single-entry result.
        /// </summary>
        internal async Task<InsertResult<RegistrationEntry>> InsertAsync(RegistrationEntry entry, InsertRegistrationEntryOptions options, CancellationToken cancellationToken)
        {
            if (entry == null)
                throw new ArgumentNullException(nameof(entry));

            IEnumerable<RegistrationEntry> entriesToInsert = new[] { entry };

            var batchOptions = new InsertBatchRegistrationEntryOptions(options);
            var result = await InsertAsync(entriesToInsert, batchOptions, cancellationToken).ConfigureAwait(false);

            return result.ToInsertResult();
        }

        /// <summary>
        /// Batch insert without caller options: validation runs, stops at the first issue, and uses
        /// the Throw resolver strategy.
        /// </summary>
        internal async Task<InsertBatchResult<RegistrationEntry>> InsertAsync(IEnumerable<RegistrationEntry> entries, CancellationToken cancellationToken)
        {
            var batchOptions = new InsertBatchRegistrationEntryOptions();

            batchOptions.Validation.IssueResolverStrategy = ValidationIssueResolverStrategyAlias.Throw;
            batchOptions.Validation.StopOnFirstIssue = true;
            batchOptions.Validation.Skip = false;

            return await InsertAsync(entries, batchOptions, cancellationToken).ConfigureAwait(false);
        }

        /// <summary>
        /// Null arguments throw. An empty sequence returns the shared Empty result before any
        /// context or transaction is created.
        /// </summary>
        internal async Task<InsertBatchResult<RegistrationEntry>> InsertAsync(IEnumerable<RegistrationEntry> entries, InsertBatchRegistrationEntryOptions options, CancellationToken cancellationToken)
        {
            if (entries == null)
                throw new ArgumentNullException(nameof(entries));

            if (options == null)
                throw new ArgumentNullException(nameof(options));

            if (!entries.Any())
                return InsertBatchResult<RegistrationEntry>.Empty;

            using (var db = contextFactory.Create())
            {
                // When the caller supplies a transaction, this context joins it and the caller
                // remains responsible for committing or rolling it back. Otherwise a transaction
                // is started here, and ownsTransaction marks it for commit, rollback and disposal
                // below.
                var transaction = options?.Transaction;
                var ownsTransaction = false;

                InsertBatchEntryValidationIssueResolverResult<RegistrationEntry> issueResolverResult;

                try
                {
                    if (transaction != null)
                    {
                        await db.Database.UseTransactionAsync(transaction).ConfigureAwait(false);
                    }
                    else
                    {
                        transaction = (await db.Database.BeginTransactionAsync(cancellationToken).ConfigureAwait(false)).GetDbTransaction();
                        ownsTransaction = true;
                    }

                    // With Skip set, every entry is treated as valid and passed on unchanged as
                    // the delta. Otherwise the resolver may alter what gets written.
                    if (!options.Validation.Skip)
                        issueResolverResult = await ResolveValidationIssuesAsync(db, entries, options.Validation, cancellationToken).ConfigureAwait(false);
                    else
                        issueResolverResult = InsertBatchEntryValidationIssueResolverResult<RegistrationEntry>.CreateValid(entries);

                    // ApplyAsync saves its changes on this context, so they become durable only
                    // when the enclosing transaction commits.
                    await ApplyAsync(db, issueResolverResult.Delta, cancellationToken).ConfigureAwait(false);

                    if (ownsTransaction)
                    {
                        // Commit follows ApplyAsync so that the batch deletes and the SaveChanges
                        // writes land together.
                        transaction.Commit();
                        transaction.Dispose();
                    }
                }
                catch (Exception)
                {
                    // Only a transaction opened here is rolled back. A caller's transaction is
                    // left for the caller, and the exception is rethrown unchanged either way.
                    if (ownsTransaction)
                    {
                        transaction.Rollback();
                        transaction.Dispose();
                    }

                    throw;
                }

                // Built from the resolver result, whose entries have had their Ids set by
                // ApplyAsync.
                return InsertBatchResult.Create(issueResolverResult);
            }
        }

        /// <summary>
        /// Writes a delta on the given context and manages no transaction itself. Deletes run
        /// first, then requests are paired with responses, orphan responses are matched to stored
        /// requests, everything is saved once, and the generated Ids are copied back.
        /// </summary>
        internal static async Task ApplyAsync(DatabaseContext db, BatchEntryDelta<RegistrationEntry> delta, CancellationToken cancellationToken)
        {
            List<RegistrationRequest> registrationRequests = new List<RegistrationRequest>();
            List<RegistrationResponse> registrationResponses = new List<RegistrationResponse>();

            // Deletes go by Id through BatchDeleteAsync, which runs directly in the database
            // rather than waiting for SaveChanges. Requests are deleted before responses.
            int[] deleteRequestIds = delta.Delete.OfType<RegistrationRequestEntry>().Select(i => i.Id).ToArray();
            int[] deleteResponseIds = delta.Delete.OfType<RegistrationResponseEntry>().Select(i => i.Id).ToArray();

            if (deleteRequestIds.Length > 0)
                await db.RegistrationRequests.Where(i => deleteRequestIds.Contains(i.Id)).BatchDeleteAsync(cancellationToken).ConfigureAwait(false);

            if (deleteResponseIds.Length > 0)
                await db.RegistrationResponses.Where(i => deleteResponseIds.Contains(i.Id)).BatchDeleteAsync(cancellationToken).ConfigureAwait(false);

            // Keys are compared case-insensitively. ToDictionary throws if two inserted requests
            // share a UUID, or two inserted responses share a RequestUUID, even when they differ
            // only in case.
            Dictionary<string, RegistrationRequestEntry> requestEntryToInsertUuidMap = delta.Insert.OfType<RegistrationRequestEntry>().ToDictionary(i => i.UUID, i => i, StringComparer.OrdinalIgnoreCase);
            Dictionary<string, RegistrationResponseEntry> responseEntryToInsertRequestUuidMap = delta.Insert.OfType<RegistrationResponseEntry>().ToDictionary(i => i.RequestUUID, i => i, StringComparer.OrdinalIgnoreCase);
            // A working copy of the responses still waiting for a home. The original map stays
            // whole for the Id write-back at the end.
            Dictionary<string, RegistrationResponseEntry> responseEntryRequestUuidMap = new Dictionary<string, RegistrationResponseEntry>(responseEntryToInsertRequestUuidMap, StringComparer.OrdinalIgnoreCase);

            // Each inserted request takes either its own Response or a batch response keyed by its
            // UUID. A matched response is removed from the working map so that it is inserted
            // once, as part of the request's graph.
            foreach (KeyValuePair<string, RegistrationRequestEntry> requestEntryToInsertUuid in requestEntryToInsertUuidMap)
            {
                RegistrationRequestEntry requestToInsert = requestEntryToInsertUuid.Value;
                RegistrationResponseEntry responseToInsert = requestToInsert.Response;

                // zaznam odpovede ku vkladanej žiadosti spracovávaný v rámci rovnakej dávky, vyber ho z mapy a odstráň ho z nej
                if (responseToInsert == null)
                {
                    responseEntryRequestUuidMap.TryGetValue(requestEntryToInsertUuid.Key, out responseToInsert);

                    if (responseToInsert != null)
                        responseEntryRequestUuidMap.Remove(requestEntryToInsertUuid.Key);
                }
                else if (responseEntryRequestUuidMap.TryGetValue(requestEntryToInsertUuid.Key, out RegistrationResponseEntry listedResponse) && ReferenceEquals(listedResponse, responseToInsert))
                {
                    responseEntryRequestUuidMap.Remove(requestEntryToInsertUuid.Key);
                }

                // Navigation properties are included so that AddRange also adds the paired
                // response with the request.
                RegistrationRequest requestDTO = RegistrationRequest.Create(RegistrationEntryExchange.Create(requestToInsert, responseToInsert), includeNavigationProperties: true);

                registrationRequests.Add(requestDTO);
            }

            // A snapshot array is iterated because entries are removed from the map inside the
            // loop.
            foreach (KeyValuePair<string, RegistrationResponseEntry> responseEntryRequestUuid in responseEntryRequestUuidMap.ToArray())
            {
                RegistrationResponseEntry responseToInsert = responseEntryRequestUuid.Value;
                RegistrationRequestEntry requestFromResponse = responseEntryRequestUuid.Value.Request;

                // Responses with no Request object are left in the map for the database lookup
                // that follows.
                if (requestFromResponse == null)
                    continue;

                RegistrationResponse responseDTO = RegistrationResponse.Create(RegistrationEntryExchange.Create(requestFromResponse, responseToInsert), includeNavigationProperties: true);

                // odstráň mapovaný response, už je spracovaný a pripravený na vloženie
                responseEntryRequestUuidMap.Remove(responseEntryRequestUuid.Key);

                registrationResponses.Add(responseDTO);
            }

            // Only responses that found no request in the batch remain, so their requests are
            // loaded by UUID. The query is tracked, which lets SetIsProcessed below be saved by
            // the same SaveChangesAsync.
            string[] requestUuids = responseEntryRequestUuidMap.Keys.ToArray();
            Dictionary<string, RegistrationRequest> requestDTOMap =
                await db.RegistrationRequests.Where(i => requestUuids.Contains(i.UUID)).ToDictionaryAsync(i => i.UUID, i => i, StringComparer.OrdinalIgnoreCase, cancellationToken).ConfigureAwait(false);

            foreach (KeyValuePair<string, RegistrationResponseEntry> responseEntryRequestUuid in responseEntryRequestUuidMap.ToArray())
            {
                RegistrationResponseEntry responseEntryToInsert = responseEntryRequestUuid.Value;

                // A response whose request is not in the database is skipped here and left in the
                // map, which makes it trip the exception below.
                if (!requestDTOMap.TryGetValue(responseEntryRequestUuid.Key, out RegistrationRequest requestDTOFromDB))
                    continue;

                // Built without navigation properties, so the already-stored request is not
                // carried along with the new response.
                RegistrationResponse responseDTO = RegistrationResponse.Create(RegistrationEntryExchange.Create(requestDTOFromDB.ToRegistrationRequestEntry(includeNavigationProperties: false), responseEntryToInsert), includeNavigationProperties: false);

                // A processed response marks its stored request processed as well.
                if (responseEntryToInsert.IsProcessed)
                    requestDTOFromDB.SetIsProcessed(isProcessed: true);

                responseEntryRequestUuidMap.Remove(responseEntryRequestUuid.Key);
                registrationResponses.Add(responseDTO);
            }

            // Any response still in the map has no request in the batch or the database. The error
            // names the first such UUID. The batch deletes have already run, so only the
            // transaction rollback undoes them.
            if (responseEntryRequestUuidMap.Count > 0)
                throw new StorageException("Úložisko neobsahuje záznam požiadavky s UUID '" + responseEntryRequestUuidMap.First().Key + "' dátovej správy pre danú odpoveď.");

            if (registrationRequests.Count > 0)
                await db.RegistrationRequests.AddRangeAsync(registrationRequests, cancellationToken).ConfigureAwait(false);

            if (registrationResponses.Count > 0)
                await db.RegistrationResponses.AddRangeAsync(registrationResponses, cancellationToken).ConfigureAwait(false);

            // A single SaveChanges inserts everything and generates the Ids used below.
            await db.SaveChangesAsync(cancellationToken).ConfigureAwait(false);

            // Each request DTO came from requestEntryToInsertUuidMap, so its UUID finds the
            // originating entry. The database Ids are copied back so that callers see them on
            // their own objects.
            for (int i = 0; i < registrationRequests.Count; i++)
            {
                RegistrationRequest requestDTO = registrationRequests[i];
                RegistrationRequestEntry requestEntryInsert = requestEntryToInsertUuidMap[requestDTO.UUID];

                requestEntryInsert.Id = requestDTO.Id;

                // The response Id is copied only when both the DTO and the entry hold a response.
                // A response paired from the map is not reachable through the entry's Response
                // here.
                if (requestDTO.Response != null && requestEntryInsert.Response != null)
                    requestEntryInsert.Response.Id = requestDTO.Response.Id;
            }

            // Separately inserted responses are found in the full original map by RequestUUID,
            // because the working map has been emptied by this point.
            for (int i = 0; i < registrationResponses.Count; i++)
            {
                RegistrationResponse responseDTO = registrationResponses[i];
                RegistrationResponseEntry requestEntryInsert = responseEntryToInsertRequestUuidMap[responseDTO.RequestUUID];

                requestEntryInsert.Id = responseDTO.Id;

                if (responseDTO.Request != null && requestEntryInsert.Request != null)
                    requestEntryInsert.Request.Id = responseDTO.Request.Id;
            }
        }

        /// <summary>
        /// Insert defaultne stopuje spustanie validácií po prvej chybe.
        /// </summary>        
        public Task InsertAsync(RegistrationEntry entry, CancellationToken cancellationToken)
        {
            // The nested Validation initializer sets properties on the existing Validation object
            // rather than assigning a new one.
            return InsertAsync(entry, new InsertRegistrationEntryOptions
            {
                Validation =
                {
                    Skip = false,
                    StopOnFirstIssue = true,
                    IssueResolverStrategy = ValidationIssueResolverStrategyAlias.Throw
                }
            },
            cancellationToken);
        }

        /// <summary>
        /// Sorts by year, then month, then number, all descending. For example, (Y+1, 1, 3) beats
        /// (Y, 12, 40) because year is compared first. Returns null when the register has no
        /// receipt requests.
        /// </summary>
        public async Task<ReceiptId> FindLastReceiptIdAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken)
        {
            using (var db = contextFactory.Create())
            {
                var result = await db.ReceiptRegistrationRequests.WithCashRegisterCode(cashRegisterCode).Select(i => new
                {
                    i.ReceiptNumberYear,
                    i.ReceiptNumberMonth,
                    i.ReceiptNumber
                })
                .OrderByDescending(i => i.ReceiptNumberYear)
                .ThenByDescending(i => i.ReceiptNumberMonth)
                .ThenByDescending(i => i.ReceiptNumber)
                .FirstOrDefaultAsync(cancellationToken)
                .ConfigureAwait(false);

                // The stored columns are converted back into the value types through their
                // explicit conversions.
                return result != null ?
                    new ReceiptId(cashRegisterCode, (Year)result.ReceiptNumberYear, (Month)result.ReceiptNumberMonth, (ReceiptNumber)result.ReceiptNumber) :
                    null;
            }
        }

        /// <summary>
        /// Throws for a null id. The id's parts are converted to the column types so that the Where
        /// compares like types.
        /// </summary>
        public async Task<ReceiptRegistrationRequestEntry> FindReceiptRegistrationAsync(ReceiptId receiptId, CancellationToken cancellationToken)
        {
            if (receiptId == null)
                throw new ArgumentNullException(nameof(receiptId));

            using (var db = contextFactory.Create())
            {
                uint receiptNumber = receiptId.Number.ToUInt32();
                byte receiptNumberMonth = receiptId.Month.ToByte();
                ushort receiptNumberYear = receiptId.Year.ToUInt16();

                // When a receipt was sent more than once, the request with the highest
                // SendingCount is returned, together with its response.
                return (await db.ReceiptRegistrationRequests.Include(i => i.Response).WithCashRegisterCode(receiptId.CashRegisterCode)
                    .Where(i => i.ReceiptNumber == receiptNumber && i.ReceiptNumberMonth == receiptNumberMonth && i.ReceiptNumberYear == receiptNumberYear)
                    .OrderByDescending(i => i.SendingCount).FirstOrDefaultAsync(cancellationToken).ConfigureAwait(false))?.ToReceiptRegistrationRequestEntry(true);
            }
        }

        /// <summary>
        /// The last pointer is looked up in both the request and response sets, and the two are
        /// combined by MathHelper.Max.
        /// </summary>
        public override async Task<WormMemoryPointer?> FindLastMemoryPointerAsync(CancellationToken cancellationToken)
        {
            using (var db = contextFactory.Create())
            {
                WormMemoryPointer? registrationRequestMemoryPointer = await db.RegistrationRequests.FindLastMemoryPointerAsync(cancellationToken).ConfigureAwait(false);
                WormMemoryPointer? registrationResponseMemoryPointer = await db.RegistrationResponses.FindLastMemoryPointerAsync(cancellationToken).ConfigureAwait(false);

                return MathHelper.Max(registrationRequestMemoryPointer, registrationResponseMemoryPointer);
            }
        }

        /// <summary>
        /// Runs inside the caller's transaction, which the caller must commit. Responses are
        /// cleared before requests, so no response row is left referring to a removed request.
        /// </summary>
        public async Task DeleteAllAsync(DbTransaction transaction, CancellationToken cancellationToken)
        {
            using (var db = contextFactory.Create())
            {
                await db.Database.UseTransactionAsync(transaction, cancellationToken).ConfigureAwait(false);

                // vymaž všetky záznamy v rámci tabuliek indexov
                await db.Database.DeleteAllAsync("Responses", cancellationToken).ConfigureAwait(false);
                await db.Database.DeleteAllAsync("Requests", cancellationToken).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// The validator and the resolver strategy both use the caller's context, so they see rows
        /// already written in the current transaction.
        /// </summary>
        private static async Task<InsertBatchEntryValidationIssueResolverResult<RegistrationEntry>> ResolveValidationIssuesAsync(DatabaseContext databaseContext, IEnumerable<RegistrationEntry> entriesToInsert, InsertBatchRegistrationEntryValidationOptions options, CancellationToken cancellationToken)
        {
            var validator = new InsertBatchRegistrationEntryValidator(databaseContext);
            var validatorOptions = new InsertBatchValidatorOptions { StopOnFirstIssue = options.StopOnFirstIssue };

            Stopwatch sw = Stopwatch.StartNew();
            var validationResult = await validator.ValidateAsync(entriesToInsert, validatorOptions, cancellationToken).ConfigureAwait(false);
            sw.Stop();

            // Only an invalid result goes through the resolver. The strategy is picked by its
            // alias, and its outcome replaces the original entries as the delta.
            if (!validationResult.IsValid)
            {
                var resolver = new InsertBatchRegistrationEntryValidationIssueResolver();
                var resolveStrategy = RegistrationEntryValidationIssueResolverStrategyProvider.GetStrategy(options.IssueResolverStrategy, databaseContext);

                return await resolver.ResolveAsync(validationResult, resolveStrategy, cancellationToken).ConfigureAwait(false);
            }

            return InsertBatchEntryValidationIssueResolverResult<RegistrationEntry>.FromValidValidationResult(validationResult);
        }

        /// <summary>
        /// Immutable triple of cash register code, internal id and origin UUID, taken from a
        /// request entry. It defines no equality of its own.
        /// </summary>
        private sealed class InternalIdKey
        {
            public InternalIdKey(string cashRegisterCode, string internalId, string originUuid)
            {
                CashRegisterCode = cashRegisterCode;
                InternalId = internalId;
                OriginUUID = originUuid;
            }

            public string CashRegisterCode { get; }

            public string InternalId { get; }

            public string OriginUUID { get; }

            /// <summary>
            /// Throws for a null entry; otherwise copies the entry's three values unchanged.
            /// </summary>
            public static InternalIdKey Create(RegistrationRequestEntry entry)
            {
                if (entry == null)
                    throw new ArgumentNullException(nameof(entry));

                return new InternalIdKey(
                    entry.CashRegisterCode,
                    entry.InternalId,
                    entry.OriginUUID
                );
            }
        }
    }
}
