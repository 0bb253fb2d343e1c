/*
 * Reads and upgrades version-1 index tables, which are SQLite files of memory entries, into
 * version-2 tables written through IndexTableStorageService. GetIndexTableFileCandidateInfo and
 * GetIndexTableInfoAsync recognise a version-1 file and read its storage id and block count. The
 * public MigrateAsync opens the old file, builds a service over the new target and hands both to
 * the private MigrateAsync. That method loads every old row into memory, converts the rows to
 * domain entries with CreateEntries and CreateEntry, links requests to responses, repairs orphan
 * responses and duplicate requests, and then bulk-inserts the result. The old file's -shm and -wal
 * companions are deleted only after its connection is disposed.
 */
using Microsoft.Data.Sqlite;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Logging;
using WellaLio.Core.Data;
using WellaLio.Infrastructure.Storage.Core.Domain;
using WellaLio.Infrastructure.Storage.Core.Extensions;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Domain.Extensions;
using WellaLio.Storage.Indexing.Domain.Helpers;
using WellaLio.Storage.Indexing.Extensions;
using WellaLio.Storage.Indexing.Services;
using WellaLio.StorageManagement.Migrations.Domain;
using WellaLio.StorageManagement.Migrations.Helpers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CoreEntryType = WellaLio.Infrastructure.Storage.Core.Memory.Domain.MemoryEntryType;
using VatRates;

namespace WellaLio.StorageManagement.Migrations.Services.V1
{
    using IndexEntry = WellaLio.Storage.Indexing.Domain.Entry;
    /// <summary>
    /// Handles exactly one migration vector, version 1 to version 2, and only into a different
    /// target file.
    /// </summary>
    internal sealed class IndexTableV1ToV2Migrator : IIndexTableMigrator
    {
        #region Private Fields

        /// <summary>
        /// Kept so the target IndexTableStorageServiceBuilder gets the same logger factory as this
        /// migrator.
        /// </summary>
        private readonly ILoggerFactory loggerFactory;
        private readonly ILogger<IndexTableV1ToV2Migrator> logger;
        /// <summary>
        /// Used only for log output: orphan responses are serialised with it, and it is passed to
        /// the insert result logger.
        /// </summary>
        private readonly EntryPointerJsonSerializer entryPointerJsonSerializer;

        #endregion


        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="IndexTableV1ToV2Migrator"/> class.
        /// </summary>
        public IndexTableV1ToV2Migrator(ILoggerFactory loggerFactory)
        {
            // Throws on null, because the logger below and the target service builder both depend
            // on this factory.
            this.loggerFactory = loggerFactory ?? throw new ArgumentNullException(nameof(loggerFactory));
            logger = loggerFactory.CreateLogger<IndexTableV1ToV2Migrator>();
            entryPointerJsonSerializer = new();
        }

        #endregion


        #region Public Methods

        /// <summary>
        /// Returns at most one candidate, and both cases mark the file as version 1. The default
        /// index-table name gives a default candidate, and any other file ending in ".dat" gives a
        /// plain candidate. The extension check ignores case, so "x.DAT" matches, while "x.txt"
        /// yields an empty collection.
        /// </summary>
        public IReadOnlyCollection<IndexTableFileNameCandidateInfo> GetIndexTableFileCandidateInfo(string filePath)
        {
            List<IndexTableFileNameCandidateInfo> candidateInfo = new();

            var fileName = Path.GetFileName(filePath);

            if (IndexTableFileHelper.IsDefaultFileName(fileName))
            {
                var info = IndexTableFileNameCandidateInfo.CreateDefault(filePath, IndexTableVersion.Version1);
                candidateInfo.Add(info);
            }
            else if (string.Equals(Path.GetExtension(fileName).ToUpperInvariant(), ".dat".ToUpperInvariant(), StringComparison.OrdinalIgnoreCase))
            {
                var info = IndexTableFileNameCandidateInfo.CreateCandidate(filePath, IndexTableVersion.Version1);
                candidateInfo.Add(info);
            }

            return candidateInfo.AsReadOnly();
        }

        /// <summary>
        /// Only version 1 has a default name here; any other version throws, because this migrator
        /// knows only version-1 file naming.
        /// </summary>
        public string GetIndexTableDefaultFileName(StorageId storageId, IndexTableVersion version)
        {
            if (version != IndexTableVersion.Version1)
                throw new ArgumentOutOfRangeException(nameof(version));

            return IndexTableFileHelper.GetFileName(storageId);
        }

        /// <summary>
        /// The single vector tells callers that this migrator can reach version 2 only from version
        /// 1.
        /// </summary>
        public MigrationOptions GetMigrationOptions()
        {
            var migrationVectors = new[]
            {
                new IndexTableVersionMigrationVector(from: IndexTableVersion.Version1, to: IndexTableVersion.Version2)
            };

            return MigrationOptions.Create(migrationVectors);
        }

        /// <summary>
        /// A version-1 table gets the 1→2 vector. Any other version gets options with no vectors,
        /// which leaves that table with no migration path from this class.
        /// </summary>
        public IndexTableMigrationOptions GetIndexTableMigrationOptions(IndexTableInfo indexTableInfo)
        {
            if (indexTableInfo is null)
                throw new ArgumentNullException(nameof(indexTableInfo));

            IndexTableMigrationOptions options;

            if (indexTableInfo.Version == IndexTableVersion.Version1)
            {
                var migrationVectors = new List<IndexTableVersionMigrationVector>
                {
                    new IndexTableVersionMigrationVector(from: IndexTableVersion.Version1, to: IndexTableVersion.Version2)
                };

                options = new IndexTableMigrationOptions(indexTableInfo, migrationVectors);
            }
            else
            {
                options = new IndexTableMigrationOptions(indexTableInfo);
            }

            return options;
        }

        /// <summary>
        /// Starts from a failed result and replaces it only when a serial number is known and the
        /// file opens. An explicit version other than 1 fails at once, while a null version is
        /// treated as a possible version-1 file.
        /// </summary>
        public async Task<IndexTableInfoResult> GetIndexTableInfoAsync(
            IndexTableInfoContext context,
            CancellationToken cancellationToken)
        {
            if (context is null)
                throw new ArgumentNullException(nameof(context));

            var result = IndexTableInfoResult.Failed();


            if (context.Version is not null && context.Version != IndexTableVersion.Version1)
                return result;


            // When the context gives no model, the storage id falls back to StorageModel.ChduSk.
            var memoryModel = context.MemoryModel ?? StorageModel.ChduSk;
            var memorySerialNumber = context.MemorySerialNumber;

            // A serial number in the context takes precedence. Only when it is null or empty is
            // one taken from the data source, and if that also fails the method returns the failed
            // result without opening the file.
            if (string.IsNullOrEmpty(memorySerialNumber))
                IndexTableFileHelper.TryGetSafeSerialNumber(context.DataSource, out memorySerialNumber);

            if (!string.IsNullOrEmpty(memorySerialNumber))
            {
                uint? blocksCount = null;

                try
                {
                    // Unlike the migration path, this connection asks for password validation. A
                    // file that cannot be opened this way therefore raises a SqliteException and
                    // is reported as failed rather than accepted as version 1.
                    var connectionBuilder = new IndexTableEntrySqliteConnectionBuilder()
                        .SetDataSource(context.DataSource)
                        .SetMode(SqliteOpenMode.ReadWrite)
                        .SetSerialNumber(memorySerialNumber)
                        .SetValidatePassword(true);

                    using var connection = connectionBuilder.Build();
                    using var entryContext = CreateIndexTableEntryContext(connection);
                    blocksCount = await GetBlocksCountAsync(entryContext, cancellationToken).ConfigureAwait(false);
                }
                catch (SqliteException)
                {
                    // Only SQLite errors become a failed result; any other exception, including
                    // cancellation, propagates to the caller.
                    return IndexTableInfoResult.Failed();
                }

                var memoryId = new StorageId(memoryModel, memorySerialNumber);
                // blocksCount always has a value here, because the only way out of the try block
                // without assigning it is the return above.
                var indexTable = new IndexTableInfo(context.DataSource, IndexTableVersion.Version1, memoryId, blocksCount.Value);

                result = IndexTableInfoResult.Success(indexTable);
            }

            return result;
        }

        /// <summary>
        /// Converts the source table into the target file named by ToIndexTable. The result carries
        /// the target's version and storage id together with the block count read back from the new
        /// service, not from the old file.
        /// </summary>
        public async Task<IndexTableInfo> MigrateAsync(
            IndexTableMigrationContext context,
            CancellationToken cancellationToken)
        {
            if (context is null)
                throw new ArgumentNullException(nameof(context));


            var originalDataSource = context.FromIndexTable.DataSource;

            // The old file stays open for reading while the new table is written, so the source
            // and target must be different files.
            if (context.IsInPlaceMigration)
                throw new NotSupportedException("Migrátor nepodporuje migrovanie v rámci toho istého súboru.");

            if (!context.IsUpgrade(fromVersion: IndexTableVersion.Version1, toVersion: IndexTableVersion.Version2))
                throw new NotSupportedException("Migrátor nepodporuje iné migrovanie ako z verzie 1 na verziu 2.");


            // The serial number comes from the migration context's StorageId, not from the file,
            // and no password validation is requested.
            var indexTableEntrySqliteConnectionBuilder = new IndexTableEntrySqliteConnectionBuilder()
                .SetDataSource(originalDataSource)
                .SetMode(SqliteOpenMode.ReadWrite)
                .SetSerialNumber(context.StorageId.SerialNumber);


            IndexTableInfo indexTableInfo;

            using (var indexTableEntrySqliteConnection = indexTableEntrySqliteConnectionBuilder.Build())
            using (var indexTableEntryContext = CreateIndexTableEntryContext(indexTableEntrySqliteConnection))
            {
                var newDataSource = context.ToIndexTable.DataSource;
                var indexTableStorageConnectionStringBuilder = new IndexTableStorageConnectionStringBuilder()
                    .SetDataSource(context.ToIndexTable.DataSource)
                    .SetStorageId(context.StorageId);

                // The new service is disposed at the end of this block, before the source
                // connection and context, because the using declaration is nested inside them.
                var indexTableServiceBuilder = new IndexTableStorageServiceBuilder(indexTableStorageConnectionStringBuilder.Build(), loggerFactory);
                using var newIndexTableService = indexTableServiceBuilder.Build();

                await MigrateAsync(indexTableEntryContext, newIndexTableService, cancellationToken).ConfigureAwait(false);

                var blocksCount = await newIndexTableService.GetBlocksCountAsync(cancellationToken).ConfigureAwait(false);
                indexTableInfo = new IndexTableInfo(context.ToIndexTable.DataSource, context.ToIndexTable.Version, context.ToIndexTable.StorageId, blocksCount);
            }

            // These are SQLite's shared-memory and write-ahead-log companions of the old file.
            // They are removed only after the using block has disposed the old connection, because
            // an open connection can still hold them.
            FileHelper.TryDeleteFile(originalDataSource + "-shm");
            FileHelper.TryDeleteFile(originalDataSource + "-wal");

            return indexTableInfo;
        }

        #endregion


        #region Private Methods

        /// <summary>
        /// Returns the index of the last occupied block, not a row count. The entry with the
        /// highest Address among those that have BlocksCount &gt; 0 decides it: Address 100 with
        /// BlocksCount 3 gives 100 + 3 − 1 = 102. An empty table or one with only zero-length
        /// entries gives 0, which is the same value as a single one-block entry at address 0.
        /// </summary>
        private async Task<uint> GetBlocksCountAsync(
            IndexTableEntryContext context,
            CancellationToken cancellationToken)
        {
            var i = await context.Entries
                .Select(i => new { i.Address, i.BlocksCount })
                .Where(i => i.BlocksCount > 0)
                .OrderByDescending(i => i.Address)
                .FirstOrDefaultAsync(cancellationToken)
                .ConfigureAwait(false);

            // The addition happens in C# on the projected pair after FirstOrDefaultAsync returns,
            // not in the SQL query.
            return i is not null
                ? i.Address + i.BlocksCount - 1
                : 0;
        }

        /// <summary>
        /// The numbered steps depend on each other: later steps use the Request and Response links
        /// that MakeRelationships creates in step 2, and BreakRelationships runs only after every
        /// step that reads those links.
        /// </summary>
        private async Task MigrateAsync(
            IndexTableEntryContext indexTableEntryContext,
            IndexTableStorageService indexTableService,
            CancellationToken cancellationToken)
        {
            var sw = new Stopwatch();


            // 1
            logger.LogInformation("Načítavajú sa záznamy indexovacej tabuľky ...");

            sw.Restart();
            // Every row is loaded at once, because grouping, relationship building and duplicate
            // handling all need the complete set in memory.
            var indexTableEntries = await indexTableEntryContext.Entries.ToListAsync(cancellationToken).ConfigureAwait(false);
            sw.Stop();

            logger.LogInformation("Bolo načítaných {entriesCount} záznamov za {elapsedSeconds}s.",
                indexTableEntries.Count,
                sw.Elapsed.TotalSeconds.ToInvariantString(format: "0.000"));


            // 2
            var entries = new List<IndexEntry>(CreateEntries(indexTableEntries).FixReceiptNumberIds());
            entries.MakeRelationships();


            // 3
            var indexTableEntryRegistrationRequest = entries
                .OfType<RegistrationRequestEntry>()
                .ToArray();

            // Both arrays are taken right after linking. Step 5 removes only response entries from
            // the list, so the request snapshot used in step 6 stays valid.
            var correspondingRegistrationResponseMissingRequestEntries = entries
                .OfType<RegistrationResponseEntry>()
                .Where(i => i.Request == null)
                .ToArray();


            // 4
            logger.LogInformation("Spracovávajú sa záznamy ...");


            // 5
            // Repair all response entries that does not know about their request.
            foreach (var responseEntry in correspondingRegistrationResponseMissingRequestEntries)
            {
                // The replacement is appended at the end of the list instead of taking the
                // response's old position. A response that is not in the list is logged but not
                // replaced.
                var unknownEntry = responseEntry.ToUnknownEntry();

                if (entries.Remove(responseEntry))
                    entries.Add(unknownEntry);

                logger.LogWarning("Unable to find request entry for given response with UUID '{responseEntryUUID}'. " +
                    "Response record will be transformed to unknown record. " +
                    "Response: {responseEntryJson}.",
                    responseEntry.RequestUUID,
                    entryPointerJsonSerializer.Serialize(responseEntry));
            }


            // 6
            // Resolving request duplicities.
            var duplicateRequestEntriesGroups = indexTableEntryRegistrationRequest
                .GroupBy(i => i.OriginUUID)
                .Where(i => i.Count() > 1 && i.Any(j => j.Response?.IsProcessed ?? false));


            // Within each group, the request with the highest SendingCount keeps its response
            // state, and every other request has its response set to unprocessed.
            // OrderByDescending is stable, so when SendingCount values tie, the request that comes
            // first in the snapshot is kept.
            foreach (var group in duplicateRequestEntriesGroups)
            {
                // Get entry with the highest SendingCount value.
                var orderedEntries = group
                    .OrderByDescending(i => i.SendingCount);

                var indexTableEntryToPreserve = orderedEntries
                    .First();

                var duplicateEntries = orderedEntries
                    .Except(indexTableEntryToPreserve);

                // Only the response objects are changed. The duplicate requests themselves stay in
                // the list and are inserted as well.
                foreach (var indexTableEntry in duplicateEntries)
                {
                    // Mark response as unprocessed.
                    if (indexTableEntry.Response is not null)
                        indexTableEntry.Response.IsProcessed = false;
                }
            }


            // 7
            var duplicateEntryResolverResultLogOptions = new IndexTableRestoreResultLogOptions()
            {
                LogLevel = LogLevel.Warning,
                PrintEntries = false,
                EntrySerializer = entryPointerJsonSerializer
            };

            logger.LogInformation("Duplicitné záznamy boli nahradené neznámymi.");

            logger.LogInformation("Zapisujem konvertované údaje do novej indexovacej tabuľky ...");

            sw.Restart();

            // Every entry is validated, and validation problems are handed to the default resolver
            // strategies instead of stopping at the first issue. This means a single bad entry
            // does not abort the insert.
            var indexTableService1InsertOptions = new InsertBatchOptionsBuilder()
                .SetStopOnFirstValidationIssue(false)
                .SetSkipValidation(false)
                .SetDefaultValidationIssueResolverStrategies()
                .Build();

            entries.BreakRelationships();

            var resultIndexTableService1 = await indexTableService
                .InsertAsync(entries, indexTableService1InsertOptions, cancellationToken)
                .ConfigureAwait(false);

            // The insert result is logged at Warning level without printing the entries, using the
            // pointer serializer for any entry references.
            await resultIndexTableService1
                .LogAsync(logger, indexTableService, duplicateEntryResolverResultLogOptions, cancellationToken)
                .ConfigureAwait(false);

            sw.Stop();

            logger.LogInformation("Záznamy boli úspešne zapísané za {elapsedSeconds}s.",
                sw.Elapsed.TotalSeconds.ToInvariantString(format: "0.000"));
        }

        /// <summary>
        /// The context works over a connection the caller has already built. EF Core does not
        /// dispose a connection it was given, which is why both callers also dispose the connection
        /// themselves.
        /// </summary>
        private IndexTableEntryContext CreateIndexTableEntryContext(SqliteConnection connection)
        {
            var indexTableEntryContextOptions = new DbContextOptionsBuilder<IndexTableEntryContext>()
                .UseSqlite(connection)
                .Options;

            return new IndexTableEntryContext(indexTableEntryContextOptions);
        }

        /// <summary>
        /// The year and month come from the entry's own date and the number from its receipt
        /// number. CreateEntries later overwrites the year and month of resent copies with those of
        /// the first send.
        /// </summary>
        private static ReceiptNumberId GetReceiptNumberId(IndexTableEntry entry)
        {
            var date = entry.GetDate();
            var receiptNumber = entry.GetReceiptNumber();

            return new ReceiptNumberId((Year)date.Year, (Month)date.Month, (ReceiptNumber)receiptNumber);
        }

        /// <summary>
        /// Rows with the same OriginUUID are emitted together, ordered by ascending SendingCount,
        /// and the first send is yielded before the others. Groups keep the order in which their
        /// keys first appear.
        /// </summary>
        private static IEnumerable<IndexEntry> CreateEntries(IEnumerable<IndexTableEntry> indexTableEntries)
        {
            var indexTableEntriesByOriginUUIDs = indexTableEntries.GroupBy(i => i.OriginUUID);

            foreach (var indexTableEntryByOriginUUID in indexTableEntriesByOriginUUIDs)
            {
                // The entry with the lowest SendingCount is the reference for its group; ToArray
                // fixes the order before First and Except use it.
                var orderedIndexTableEntryByOriginUUIDs = indexTableEntryByOriginUUID.OrderBy(i => i.SendingCount).ToArray();
                var firstIndexEntryByOriginUUID = orderedIndexTableEntryByOriginUUIDs.First();

                var firstIndexEntry = CreateEntry(firstIndexEntryByOriginUUID);
                var otherIndexEntries = orderedIndexTableEntryByOriginUUIDs.Except(firstIndexEntryByOriginUUID).Select(CreateEntry);


                yield return firstIndexEntry;

                foreach (var otherIndexEntry in otherIndexEntries)
                {
                    // We have to manually fix receipt month and year number in all sending count entries.
                    if (firstIndexEntry is ReceiptRegistrationRequestEntry firstIndexReceiptRegistrationRequestEntry &&
                        otherIndexEntry is ReceiptRegistrationRequestEntry otherIndexReceiptRegistrationRequestEntry)
                    {
                        otherIndexReceiptRegistrationRequestEntry.ReceiptNumberMonth = firstIndexReceiptRegistrationRequestEntry.ReceiptNumberMonth;
                        otherIndexReceiptRegistrationRequestEntry.ReceiptNumberYear = firstIndexReceiptRegistrationRequestEntry.ReceiptNumberYear;
                    }

                    yield return otherIndexEntry;
                }
            }
        }

        private static IndexEntry CreateEntry(IndexTableEntry indexTableEntry)
        {
            IndexEntry indexEntry;

            // Maps each version-1 row type to its version-2 entry, copying only the fields that
            // version-2 type carries. Backup keeps address, blocks and date, and Unknown keeps
            // only address and blocks.
            switch (indexTableEntry.Type)
            {
                case CoreEntryType.ReceiptRegistrationRequest:
                    {
                        var receiptNumberId = GetReceiptNumberId(indexTableEntry);

                        // The receipt number, month and year come from the ReceiptNumberId built
                        // from the row's date, so month and year match the date at this point.
                        // Date is stored as a long through DateToLongConverter.
                        indexEntry = new ReceiptRegistrationRequestEntry()
                        {
                            Address = indexTableEntry.Address,
                            BlocksCount = indexTableEntry.BlocksCount,
                            CashRegisterCode = indexTableEntry.CashRegisterCode,
                            Date = DateToLongConverter.Convert(indexTableEntry.GetDate()),
                            ExternalId = indexTableEntry.ExternalId,
                            InternalId = indexTableEntry.InternalId,
                            OriginUUID = indexTableEntry.OriginUUID,
                            ReceiptNumber = (uint)receiptNumberId.Number,
                            ReceiptNumberMonth = receiptNumberId.Month.ToByte(),
                            ReceiptNumberYear = receiptNumberId.Year.ToUInt16(),
                            SendingCount = indexTableEntry.GetSendingCount(),
                            UUID = indexTableEntry.UUID
                        };
                    }
                    break;

                case CoreEntryType.ReceiptRegistrationResponse:
                    {
                        indexEntry = new ReceiptRegistrationResponseEntry()
                        {
                            Address = indexTableEntry.Address,
                            BlocksCount = indexTableEntry.BlocksCount,
                            Date = DateToLongConverter.Convert(indexTableEntry.GetDate()),
                            IsProcessed = indexTableEntry.IsProcessed == true,
                            RequestUUID = indexTableEntry.UUID
                        };
                    }
                    break;

                case CoreEntryType.LocationRegistrationRequest:
                    {
                        indexEntry = new LocationRegistrationRequestEntry()
                        {
                            Address = indexTableEntry.Address,
                            BlocksCount = indexTableEntry.BlocksCount,
                            CashRegisterCode = indexTableEntry.CashRegisterCode,
                            Date = DateToLongConverter.Convert(indexTableEntry.GetDate()),
                            ExternalId = indexTableEntry.ExternalId,
                            InternalId = indexTableEntry.InternalId,
                            OriginUUID = indexTableEntry.OriginUUID,
                            SendingCount = indexTableEntry.GetSendingCount(),
                            UUID = indexTableEntry.UUID
                        };
                    }
                    break;

                case CoreEntryType.LocationRegistrationResponse:
                    {
                        indexEntry = new LocationRegistrationResponseEntry()
                        {
                            Address = indexTableEntry.Address,
                            BlocksCount = indexTableEntry.BlocksCount,
                            Date = DateToLongConverter.Convert(indexTableEntry.GetDate()),
                            IsProcessed = indexTableEntry.IsProcessed == true,
                            RequestUUID = indexTableEntry.UUID
                        };
                    }
                    break;

                case CoreEntryType.Backup:
                    {
                        indexEntry = new BackupEntry()
                        {
                            Address = indexTableEntry.Address,
                            BlocksCount = indexTableEntry.BlocksCount,
                            Date = DateToLongConverter.Convert(indexTableEntry.GetDate())
                        };
                    }
                    break;

                case CoreEntryType.Certificate:
                    {
                        indexEntry = new CertificateEntry()
                        {
                            Address = indexTableEntry.Address,
                            BlocksCount = indexTableEntry.BlocksCount,
                            CashRegisterCode = indexTableEntry.CashRegisterCode,
                            Date = DateToLongConverter.Convert(indexTableEntry.GetDate())
                        };
                    }
                    break;

                case CoreEntryType.Identity:
                    {
                        indexEntry = new IdentityEntry()
                        {
                            Address = indexTableEntry.Address,
                            BlocksCount = indexTableEntry.BlocksCount,
                            CashRegisterCode = indexTableEntry.CashRegisterCode,
                            Date = DateToLongConverter.Convert(indexTableEntry.GetDate())
                        };
                    }
                    break;

                case CoreEntryType.Unknown:
                    {
                        indexEntry = new UnknownEntry()
                        {
                            Address = indexTableEntry.Address,
                            BlocksCount = indexTableEntry.BlocksCount
                        };
                    }
                    break;

                default:
                    // Any type not listed above stops the conversion, and with it the whole
                    // migration, instead of being dropped or mapped to Unknown.
                    throw new NotSupportedException();
            }

            return indexEntry;
        }

        #endregion
    }
}
