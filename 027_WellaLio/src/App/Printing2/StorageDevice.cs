/*
 * Exposes a SwissBit storage device as a record repository, certificate and identity store,
 * connection provider and printer status source. Nearly every operation runs a lambda through the
 * wrapped SwissBitStorage's ExecuteAsync, which hands it a session carrying the device, its
 * status, the in-memory StorageState and the index table. Reads either walk the subjects in
 * StorageState or query the index table, then convert results with the session's device and
 * status. Writes take the device's next write address, build a parsed record and a matching index
 * entry, then insert the entry and compute the MAC inside one index transaction. The printer
 * status members return fixed values without touching storage.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using App.Device;
using App.RegistrationSync;
using App.Transport;
using App.ValidationRules;
using CollectionExtensions;
using Commands;
using ConflictResolution;
using LicenseVerification;
using Messages;
using Microsoft.Extensions.Logging;
using WellaLio;
using WellaLio.Storage.DTOs;
using Utilities;
using WellaLio.Core.Data;
using WellaLio.Core.Services;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Data.Records;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Helpers;
using IPrinterStatusProvider = Utilities.IPrinterStatusProvider;
using IRecordRepository = App.ValidationRules.IRecordRepository;

namespace App.Printing2
{
    /// <summary>
    /// Every interface is served by the single SwissBitStorage created in the constructor, so all
    /// members share one device, one StorageState and one index table.
    /// </summary>
    internal sealed class StorageDevice : IRecordRepository, IIdentityRecordStore, ICertificateStore, IConnectionProvider, IPrinterStatusProvider, IPrinterStatusRepository, IDisposable
    {
        /// <summary>
        /// Created and owned by this instance, and released only through Dispose.
        /// </summary>
        private readonly SwissBitStorage efMemoryStorage;
        private readonly ILogger logger;
        /// <summary>
        /// Lets Dispose run its work once; later calls do nothing.
        /// </summary>
        private bool disposed;

        /// <summary>
        /// Raised by the receipt and location request submits, and only after their ExecuteAsync
        /// call completes without throwing; the two response submits never raise it.
        /// </summary>
        public event EventHandler<RegistrationRequestRecord>? RegistrationRequestChanged;
        public event EventHandler<IdentityRecord>? IdentityChanged;
        public event EventHandler<CertificateRecord>? CertificateChanged;

        /// <summary>
        /// Only loggerFactory is null-checked here; the other arguments, including a null
        /// mountPoint, go to SwissBitStorage unchanged.
        /// </summary>
        public StorageDevice(IImageStorage deviceManager, ClockSource deviceQueryManager, ILoggerFactory loggerFactory, string? mountPoint, string modelName)
        {
            ArgumentNullException.ThrowIfNull(loggerFactory, nameof(loggerFactory));

            this.logger = loggerFactory.CreateLogger<StorageDevice>();

            this.efMemoryStorage = new SwissBitStorage(mountPoint, modelName, deviceManager, deviceQueryManager, loggerFactory);
        }

        public bool IsVirtual => false;
        public StorageModel StorageModel => StorageModel.SwissBit;
        public bool IsPrinterReadinessRequired => true;
        /// <summary>
        /// Explicit implementation, so the connection monitor is reachable only through an
        /// IRecordRepository reference.
        /// </summary>
        IConnectionMonitor IRecordRepository.Connection => this.efMemoryStorage.Connection;

        /// <summary>
        /// The lambda returns the session unchanged, so the only effect is whatever ExecuteAsync
        /// does to produce a session. Any exception, cancellation included, is logged and
        /// swallowed, so the caller cannot tell a failed initialization from a successful one.
        /// </summary>
        public async Task InitializeAsync(CancellationToken cancellationToken)
        {
            try
            {
                await this.efMemoryStorage.ExecuteAsync<StorageSession>(req => req, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                this.logger.LogError(ex, "Error initializing drive.");
            }
        }

        /// <summary>
        /// Reads the DIC value from StorageState only; the index table is not involved.
        /// </summary>
        public Task<DistinguishedNameParts> GetDeviceInfoAsync(CancellationToken cancellationToken) =>
            this.efMemoryStorage.ExecuteAsync<DistinguishedNameParts>(req => req.StorageState.DIC, cancellationToken);

        /// <summary>
        /// Returns null when the code has no subject or the subject has no Location, so callers
        /// cannot tell the two cases apart.
        /// </summary>
        public Task<LocationRegistrationRecordExchange?> GetLocationRegistrationAsync(ORPCode cp, CancellationToken cancellationToken) =>
            this.efMemoryStorage.ExecuteAsync<LocationRegistrationRecordExchange?>(req =>
            {
                return
                    (req.StorageState.Subjects.TryGetValue(cp, out var subject) && subject.Location is { } location) ?
                    StoredRegistrationExtensions.ToLocationExchange(location, req.SwissBit, req.SwissBitStatus) :
                    null;
            }, cancellationToken);

        /// <summary>
        /// Subjects without a Location are skipped; results follow the enumeration order of the
        /// Subjects dictionary.
        /// </summary>
        public Task<IReadOnlyList<LocationRegistrationRecordExchange>> GetAllLocationRegistrationsAsync(CancellationToken cancellationToken) =>
            this.efMemoryStorage.ExecuteAsync<IReadOnlyList<LocationRegistrationRecordExchange>>(req =>
            {
                return req.StorageState.Subjects
                    .Where(kv => kv.Value.Location is not null)
                    .Select(kv => kv.Value.Location!)
                    .ToList()
                    .Select(x => StoredRegistrationExtensions.ToLocationExchange(x, req.SwissBit, req.SwissBitStatus))
                    .ToList()
                    .AsReadOnly();
            }, cancellationToken);

        /// <summary>
        /// Null when the code is unknown or the subject has no identity address. Otherwise the
        /// stored address is cast to BlockAddress and converted using the session's device and
        /// status.
        /// </summary>
        public Task<IdentityRecord?> FindIdentity(ORPCode cp, CancellationToken cancellationToken) =>
            this.efMemoryStorage.ExecuteAsync<IdentityRecord?>(req =>
            {
                return
                    (req.StorageState.Subjects.TryGetValue(cp, out var subject) && subject.IdentityAddress.HasValue) ?
                    RecordExtensions2.ToIdentityRecord(req.SwissBit, req.SwissBitStatus, (BlockAddress)subject.IdentityAddress.Value, null) :
                    null;
            }, cancellationToken);

        /// <summary>
        /// Builds one record for each subject that holds an identity address; subjects without one
        /// add nothing.
        /// </summary>
        public Task<IReadOnlyList<IdentityRecord>> GetIdentities(CancellationToken cancellationToken) =>
            this.efMemoryStorage.ExecuteAsync<IReadOnlyList<IdentityRecord>>(req =>
            {
                return req.StorageState.Subjects
                    .Where(kv => kv.Value.IdentityAddress.HasValue)
                    .Select(kv => kv.Value.IdentityAddress!.Value)
                    .ToList()
                    .Select(address => RecordExtensions2.ToIdentityRecord(req.SwissBit, req.SwissBitStatus, (BlockAddress)address, null))
                    .ToList()
                    .AsReadOnly();
            }, cancellationToken);

        /// <summary>
        /// Same lookup as FindIdentity, keyed on the subject's certificate address.
        /// </summary>
        public Task<CertificateRecord?> FindCertificate(ORPCode cp, CancellationToken cancellationToken) =>
            this.efMemoryStorage.ExecuteAsync<CertificateRecord?>(req =>
            {
                return
                    (req.StorageState.Subjects.TryGetValue(cp, out var subject) && subject.CertificateAddress.HasValue) ?
                    RecordExtensions2.ToCertificateRecord(req.SwissBit, req.SwissBitStatus, (BlockAddress)subject.CertificateAddress.Value, null) :
                    null;
            }, cancellationToken);

        /// <summary>
        /// Builds one record for each subject that holds a certificate address, in Subjects
        /// enumeration order.
        /// </summary>
        public Task<IReadOnlyList<CertificateRecord>> GetCertificates(CancellationToken cancellationToken) =>
            this.efMemoryStorage.ExecuteAsync<IReadOnlyList<CertificateRecord>>(req =>
            {
                return req.StorageState.Subjects
                    .Where(kv => kv.Value.CertificateAddress.HasValue)
                    .Select(kv => kv.Value.CertificateAddress!.Value)
                    .ToList()
                    .Select(address => RecordExtensions2.ToCertificateRecord(req.SwissBit, req.SwissBitStatus, (BlockAddress)address, null))
                    .ToList()
                    .AsReadOnly();
            }, cancellationToken);

        /// <summary>
        /// The id pairs the requested code with the subject's stored ReceiptNumberId; a missing
        /// subject or missing number gives null.
        /// </summary>
        public Task<ReceiptId?> GetReceiptIdAsync(ORPCode cp, CancellationToken cancellationToken) =>
            this.efMemoryStorage.ExecuteAsync<ReceiptId?>(req =>
            {
                return
                    (req.StorageState.Subjects.TryGetValue(cp, out var subject) && subject.ReceiptNumberId is { } rnId) ?
                    new ReceiptId(cp, rnId) :
                    null;
            }, cancellationToken);

        /// <summary>
        /// Flattens the registrations of all subjects into one list; an empty Subjects map gives an
        /// empty list.
        /// </summary>
        public Task<IReadOnlyList<RegistrationRecordExchange>> GetAllRegistrationsAsync(CancellationToken cancellationToken) =>
            this.efMemoryStorage.ExecuteAsync<IReadOnlyList<RegistrationRecordExchange>>(req =>
            {
                return req.StorageState.Subjects
                    .SelectMany(kv => kv.Value.GetRegistrations())
                    .Select(x => StoredRegistrationExtensions.ToRegistrationExchange(x, req.SwissBit, req.SwissBitStatus))
                    .ToList();
            }, cancellationToken);

        /// <summary>
        /// Unlike GetAllRegistrationsAsync, only each subject's UnprocessedRegistrations are
        /// included, and each is wrapped in an ExchangePointer.
        /// </summary>
        public Task<RegistrationExchangeCursorResult> GetRegistrationCursorAsync(CancellationToken cancellationToken) =>
            this.efMemoryStorage.ExecuteAsync<RegistrationExchangeCursorResult>(req =>
            {
                return new RegistrationExchangeCursorResult(
                    req.StorageState.Subjects
                    .SelectMany(kv => kv.Value.UnprocessedRegistrations)
                    .Select(x => StoredRegistrationExtensions.ToRegistrationExchange(x, req.SwissBit, req.SwissBitStatus))
                    .Select(x => new ExchangePointer(x))
                    .ToList());
            }, cancellationToken);

        /// <summary>
        /// Counting is done by the index table, not by walking StorageState, so the result follows
        /// the index contents.
        /// </summary>
        public Task<QueryCountResult> CountRegistrationsAsync(RegistrationQuery query, CancellationToken cancellationToken) =>
            this.efMemoryStorage.ExecuteAsync<QueryCountResult>(req => req.IndexTable.CountRegistrationsAsync(query, cancellationToken), cancellationToken);

        public Task<IReadOnlyList<CertificateRecord>> FindCertificates(CertificateRecordFilter filter, CancellationToken cancellationToken) =>
            this.efMemoryStorage.ExecuteAsync<IReadOnlyList<CertificateRecord>>(async req =>
            {
                // The device and status are taken into locals before the await, and the projection
                // afterwards uses these copies.
                var swissBit = req.SwissBit;
                var swissBitStatus = req.SwissBitStatus;

                var results = await req.IndexTable.FindCertificatesAsync(filter, cancellationToken).ConfigureAwait(false);

                var certificates = results
                    .Select(x => RecordExchangeExtensions.ToCertificate(x, swissBit, swissBitStatus))
                    .ToList()
                    .AsReadOnly();

                return certificates;
            }, cancellationToken);

        /// <summary>
        /// Same flow as FindCertificates, using the identity filter and conversion.
        /// </summary>
        public Task<IReadOnlyList<IdentityRecord>> FindIdentities(IdentityRecordFilter filter, CancellationToken cancellationToken) =>
            this.efMemoryStorage.ExecuteAsync<IReadOnlyList<IdentityRecord>>(async req =>
            {
                var swissBit = req.SwissBit;
                var swissBitStatus = req.SwissBitStatus;

                var results = await req.IndexTable.FindIdentitiesAsync(filter, cancellationToken).ConfigureAwait(false);

                var identities = results
                    .Select(x => RecordExchangeExtensions.ToIdentity(x, swissBit, swissBitStatus))
                    .ToList()
                    .AsReadOnly();

                return identities;
            }, cancellationToken);

        /// <summary>
        /// Returns null when the index table finds no registration for the receipt id.
        /// </summary>
        public Task<ReceiptRegistrationRecordExchange?> GetReceiptRegistrationAsync(ReceiptId receiptId, CancellationToken cancellationToken) =>
            this.efMemoryStorage.ExecuteAsync<ReceiptRegistrationRecordExchange?>(async req =>
            {
                var swissBit = req.SwissBit;
                var swissBitStatus = req.SwissBitStatus;

                var registration = await req.IndexTable.FindReceiptRegistrationAsync(receiptId, cancellationToken).ConfigureAwait(false);

                return (registration is not null) ? RecordExchangeExtensions.ToReceiptExchange(registration, swissBit, swissBitStatus) : null;
            }, cancellationToken);

        /// <summary>
        /// Project maps each index item to an exchange record and keeps the rest of the query
        /// result.
        /// </summary>
        public Task<QueryResult<RegistrationRecordExchange>> QueryRegistrationsAsync(RegistrationQuery query, CancellationToken cancellationToken) =>
            this.efMemoryStorage.ExecuteAsync<QueryResult<RegistrationRecordExchange>>(async req =>
            {
                var swissBit = req.SwissBit;
                var swissBitStatus = req.SwissBitStatus;

                var queryResult = await req.IndexTable.FindRegistrationsAsync(query, cancellationToken).ConfigureAwait(false);

                return queryResult.Project(i => RecordExchangeExtensions.ToExchange(i, swissBit, swissBitStatus));
            }, cancellationToken);

        /// <summary>
        /// Always reports NotAvailable, with no storage access.
        /// </summary>
        public Task<PrinterStatusInfo> GetPrinterStatusInfoAsync(CancellationToken cancellationToken)
        {
            return Task.FromResult(PrinterStatusInfo.NotAvailable);
        }

        /// <summary>
        /// Derived from the session's status alone.
        /// </summary>
        public Task<StorageInfo> GetStorageInfoAsync(CancellationToken cancellationToken) =>
            this.efMemoryStorage.ExecuteAsync<StorageInfo>(req => CardStatusExtensions.ToStorageInfo(req.SwissBitStatus), cancellationToken);

        public Task<ProductId> GetProductIdAsync(CancellationToken cancellationToken) =>
            this.efMemoryStorage.ExecuteAsync<ProductId>(req => CardStatusExtensions.ToProductId(req.SwissBitStatus), cancellationToken);

        /// <summary>
        /// Streams from byte address 0, the start of the device.
        /// </summary>
        public Task<IMemoryStreamingStatus> UploadMemoryStreamAsync(Stream output, IProgress<IMemoryStreamingStatus>? progress, CancellationToken cancellationToken)
        {
            return UploadMemoryStreamPartAsync(output, 0, progress, cancellationToken);
        }

        /// <summary>
        /// The address is given in bytes and must fall on a 512-byte block boundary. For example,
        /// 1024 maps to block 2, while 1000 fails the check and throws ArgumentException.
        /// </summary>
        public Task<IMemoryStreamingStatus> UploadMemoryStreamPartAsync(Stream output, uint startSourceAddress, IProgress<IMemoryStreamingStatus>? progress, CancellationToken cancellationToken)
        {
            return this.efMemoryStorage.ExecuteAsync<IMemoryStreamingStatus>(req =>
            {
                if (startSourceAddress % 512 != 0)
                {
                    throw new ArgumentException($"Source address must be a multiple of {512}", nameof(startSourceAddress));
                }

                // Starts from a default BlockProgress; if no progress is supplied, this initial
                // value is what gets returned.
                IMemoryStreamingStatus finalOperationStatus = new MemoryStreamingStatus(default(BlockProgress));

                // Each report replaces finalOperationStatus and forwards it to the caller, so the
                // returned value is the last progress reported. The synchronous wrapper makes the
                // assignment happen before WriteBlocks continues, unlike Progress<T>, which posts
                // to the captured SynchronizationContext.
                var progressProxy = progress is not null ? new SynchronousProgress<BlockProgress>(x => progress.Report(finalOperationStatus = new MemoryStreamingStatus(x))) : null;

                var startAddress = (BlockAddress)(startSourceAddress / 512);

                // WriteBlocks runs synchronously inside the session lambda, so the return below
                // sees its final progress.
                BlockStreamExtensions.WriteBlocks(req.SwissBit, output, progressProxy, startAddress, 127, cancellationToken);

                return finalOperationStatus;
            }, cancellationToken);
        }

        /// <summary>
        /// Pairs the index table's block count with the device's next write address; the address is
        /// cast to uint.
        /// </summary>
        public Task<IIndexTableStatus> GetIndexTableStatusAsync(CancellationToken cancellationToken) =>
            this.efMemoryStorage.ExecuteAsync<IIndexTableStatus>(async req =>
            {
                var nextWriteAddress = req.SwissBitStatus.NextWriteAddress;
                var usedBlocksCount = await req.IndexTable.GetBlocksCountAsync(cancellationToken).ConfigureAwait(false);
                return new IndexTableStatus(usedBlocksCount, (uint)nextWriteAddress);
            }, cancellationToken);

        public Task RestoreIndexTableAsync(IndexTableRestorationMode mode, IProgress<IIndexTableRestorationStatus>? progress, CancellationToken cancellationToken)
        {
            // Only the backwards-partial mode is supported. The check runs before ExecuteAsync, so
            // other modes throw from the call itself rather than from the returned task.
            if (mode != IndexTableRestorationMode.BackwardsPartial)
            {
                throw new NotImplementedException();
            }

            return this.efMemoryStorage.ExecuteAsync<object?>(async req =>
            {
                var swissBitStatus = req.SwissBitStatus;
                var storageState = req.StorageState;
                // The device's used-block count is the expected value; the index table's block
                // count is the observed one.
                var currentUsedBlocksCount = (uint)swissBitStatus.UsedBlocksCount;
                var usedBlocksCount = await req.IndexTable.GetBlocksCountAsync(cancellationToken).ConfigureAwait(false);
                // Matching counts mean nothing is missing, so no transaction is opened and no
                // entries are read.
                if (usedBlocksCount == currentUsedBlocksCount)
                {
                    this.logger.LogInformation($"[{nameof(RestoreIndexTableAsync)}] There's no need to restore index table.");
                    return null;
                }

                this.logger.LogInformation($"[{nameof(RestoreIndexTableAsync)}] Expected {currentUsedBlocksCount} index table entries, found {usedBlocksCount}.");

                // Holds the found and expected counts, in that order, for use after the entries
                // are collected.
                var requestIndexTableStatus = new BlockUsage(usedBlocksCount, currentUsedBlocksCount);

                var indexTableEntries = new BlockCollection();

                // Adds an index entry for one stored address. A null address, a record that cannot
                // be read at that address, or an entry that FindRecord or ToRecord do not
                // recognise adds nothing. Otherwise the entry gets the address and the block count
                // read from the device.
                void AddEntryIfExists(uint? address)
                {
                    if (address is null)
                    {
                        return;
                    }

                    if (Annotations.RecordLookupExtensions.TryReadRecordAt(req.SwissBit, (BlockAddress)address.Value, swissBitStatus, out var entryInfo) is false)
                    {
                        return;
                    }

                    var identifiedEntry = App.Device.RecordLookupExtensions.FindRecord(entryInfo.Entry);

                    var identifyableEntry = identifiedEntry is null ? null : RecordExtensions.ToRecord(identifiedEntry.Value);

                    if (identifyableEntry is null)
                    {
                        return;
                    }

                    var entryBlocksCount = entryInfo.Entry.BlocksCount;
                    var value = this.ToIdentifableRecord(identifyableEntry, address.Value, entryBlocksCount);

                    indexTableEntries.TryAdd(value);
                }

                // Rebuilds entries only from the addresses StorageState still references:
                // certificate, identity, both location addresses, and the request and response of
                // each unprocessed registration.
                foreach (var subject in storageState.Subjects.Values)
                {
                    AddEntryIfExists(subject.CertificateAddress);
                    AddEntryIfExists(subject.IdentityAddress);
                    AddEntryIfExists(subject.Location?.RequestAddress);
                    AddEntryIfExists(subject.Location?.ResponseAddress);

                    foreach (var unprocessedRegistration in subject.UnprocessedRegistrations)
                    {
                        AddEntryIfExists(unprocessedRegistration.RequestAddress);
                        AddEntryIfExists(unprocessedRegistration.ResponseAddress);
                    }
                }

                CollectionExtensions2.AddTrailingFreeSpace(CollectionExtensions2.PartitionMessages(indexTableEntries), requestIndexTableStatus);

                var indexTable = req.IndexTable;
                // All entries go in under one transaction, so a failing insert leaves the index as
                // it was.
                var transaction = indexTable.BeginTransaction();

                try
                {
                    // The transaction is created and ended here; the bulk insert runs inside it.
                    var editTransactionIndex = new InsertBatchOptions { Transaction = transaction };

                    // The batch result reports inserted, replaced and deleted counts separately;
                    // they are logged only after the commit succeeds.
                    var editTransactionResult = await indexTable.InsertAsync(indexTableEntries, editTransactionIndex, cancellationToken).ConfigureAwait(false);

                    // CancellationToken.None means a cancelled caller token cannot interrupt the
                    // commit once the insert has finished.
                    await transaction.CommitAsync(CancellationToken.None).ConfigureAwait(false);

                    this.logger.LogInformation($"[{nameof(RestoreIndexTableAsync)}] Edit completed, {editTransactionResult.Inserted} insertions, {editTransactionResult.Replaced} replaces, {editTransactionResult.Deleted} deletions.");
                }
                catch (Exception ex)
                {
                    await transaction.RollbackAsync(CancellationToken.None).ConfigureAwait(false);
                    // Rethrows the original exception after the rollback and keeps its original
                    // stack trace.
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(ex);
                }

                // The object? result carries no data; the task only signals completion.
                return null;
            }, cancellationToken);
        }

        /// <summary>
        /// Every submit follows the same steps. It appends the record to StorageState at the next
        /// write address, builds the parsed entry from the DTO and the new state, sizes the index
        /// entry from its block count, then runs the index transaction. The lambda returns the new
        /// state to ExecuteAsync, and the event fires only after that call completes.
        /// </summary>
        public async Task SubmitReceiptRegistrationAsync(ReceiptRegistrationRequestRecord record, CancellationToken cancellationToken)
        {
            await this.efMemoryStorage.ExecuteAsync(async (StorageWriteSession req) =>
            {
                var nextWriteAddress = req.SwissBitStatus.NextWriteAddress;
                var storageState = req.StorageState.Append((uint)nextWriteAddress, record);
                var storageInfo = ParsedRecord.Load(new ReceiptRegistrationRequestRecordEntry
                {
                    Data = new ReceiptRegistrationRequestRecordDTO(record),
                    State = EntryState.From(storageState)
                });
                var entry = this.ToIdentifableRecord(record, (uint)nextWriteAddress, storageInfo.GetBlocksCount());

                await AccessStorageTransactionAsync(req, storageInfo, entry, cancellationToken).ConfigureAwait(false);

                return storageState;
            }, cancellationToken).ConfigureAwait(false);

            this.RegistrationRequestChanged?.Invoke(this, record);
        }

        /// <summary>
        /// Same steps as the request submit, but no event is raised for a response.
        /// </summary>
        public Task SubmitReceiptRegistrationResponseAsync(ReceiptRegistrationResponseRecord record, CancellationToken cancellationToken) =>
            this.efMemoryStorage.ExecuteAsync(async (StorageWriteSession req) =>
            {
                var nextWriteAddress = req.SwissBitStatus.NextWriteAddress;
                var storageState = req.StorageState.Append((uint)nextWriteAddress, record);
                var storageInfo = ParsedRecord.Load(new ReceiptRegistrationResponseRecordEntry
                {
                    Data = new ReceiptRegistrationResponseRecordDTO(record),
                    State = EntryState.From(storageState)
                });
                var entry = this.ToIdentifableRecord(record, (uint)nextWriteAddress, storageInfo.GetBlocksCount());

                await AccessStorageTransactionAsync(req, storageInfo, entry, cancellationToken).ConfigureAwait(false);

                return storageState;
            }, cancellationToken);

        /// <summary>
        /// Location request variant; like the receipt request, it raises RegistrationRequestChanged
        /// after the write completes.
        /// </summary>
        public async Task SubmitLocationRegistrationAsync(LocationRegistrationRequestRecord record, CancellationToken cancellationToken)
        {
            await this.efMemoryStorage.ExecuteAsync(async (StorageWriteSession req) =>
            {
                var nextWriteAddress = req.SwissBitStatus.NextWriteAddress;
                var storageState = req.StorageState.Append((uint)nextWriteAddress, record);
                var storageInfo = ParsedRecord.Load(new LocationRegistrationAdapter
                {
                    Data = new LocationRegistrationRequestRecordDTO(record),
                    State = EntryState.From(storageState)
                });
                var entry = this.ToIdentifableRecord(record, (uint)nextWriteAddress, storageInfo.GetBlocksCount());

                await AccessStorageTransactionAsync(req, storageInfo, entry, cancellationToken).ConfigureAwait(false);

                return storageState;
            }, cancellationToken).ConfigureAwait(false);

            this.RegistrationRequestChanged?.Invoke(this, record);
        }

        /// <summary>
        /// Location response variant; no event is raised.
        /// </summary>
        public Task SubmitLocationRegistrationResponseAsync(LocationRegistrationResponseRecord record, CancellationToken cancellationToken) =>
            this.efMemoryStorage.ExecuteAsync(async (StorageWriteSession req) =>
            {
                var nextWriteAddress = req.SwissBitStatus.NextWriteAddress;
                var storageState = req.StorageState.Append((uint)nextWriteAddress, record);
                var storageInfo = ParsedRecord.Load(new LocationRegistrationResponseRecordEntry
                {
                    Data = new LocationRegistrationResponseRecordDTO(record),
                    State = EntryState.From(storageState)
                });
                var entry = this.ToIdentifableRecord(record, (uint)nextWriteAddress, storageInfo.GetBlocksCount());

                await AccessStorageTransactionAsync(req, storageInfo, entry, cancellationToken).ConfigureAwait(false);

                return storageState;
            }, cancellationToken);

        /// <summary>
        /// Identity variant; IdentityChanged fires only after the write completes without an
        /// exception.
        /// </summary>
        public async Task SaveIdentity(IdentityRecord record, CancellationToken cancellationToken)
        {
            await this.efMemoryStorage.ExecuteAsync(async (StorageWriteSession req) =>
            {
                var nextWriteAddress = req.SwissBitStatus.NextWriteAddress;
                var storageState = req.StorageState.Append((uint)nextWriteAddress, record);
                var storageInfo = ParsedRecord.Load(new IdentityRecordAdapter
                {
                    Data = new IdentityRecordDTO(record),
                    State = EntryState.From(storageState)
                });
                var entry = this.ToIdentifableRecord(record, (uint)nextWriteAddress, storageInfo.GetBlocksCount());

                await AccessStorageTransactionAsync(req, storageInfo, entry, cancellationToken).ConfigureAwait(false);

                return storageState;
            }, cancellationToken).ConfigureAwait(false);

            this.IdentityChanged?.Invoke(this, record);
        }

        /// <summary>
        /// Certificate variant; CertificateChanged fires only after the write completes without an
        /// exception.
        /// </summary>
        public async Task SaveCertificate(CertificateRecord record, CancellationToken cancellationToken)
        {
            await this.efMemoryStorage.ExecuteAsync(async (StorageWriteSession req) =>
            {
                var nextWriteAddress = req.SwissBitStatus.NextWriteAddress;
                var storageState = req.StorageState.Append((uint)nextWriteAddress, record);
                var storageInfo = ParsedRecord.Load(new CertificateRecordEntry
                {
                    Data = new CertificateRecordDTO(record),
                    State = EntryState.From(storageState)
                });
                var entry = this.ToIdentifableRecord(record, (uint)nextWriteAddress, storageInfo.GetBlocksCount());

                await AccessStorageTransactionAsync(req, storageInfo, entry, cancellationToken).ConfigureAwait(false);

                return storageState;
            }, cancellationToken).ConfigureAwait(false);

            this.CertificateChanged?.Invoke(this, record);
        }

        /// <summary>
        /// Unlike the submits, StorageState is not appended; the current state is reused and
        /// returned unchanged. The index entry becomes an UnknownEntry, and the result always
        /// carries null.
        /// </summary>
        public async Task<PrintResult> PrintAsync(PrintRecord record, CancellationToken cancellationToken)
        {
            if (record == null) throw new ArgumentNullException(nameof(record));

            await this.efMemoryStorage.ExecuteAsync(async (StorageWriteSession req) =>
            {
                var nextWriteAddress = req.SwissBitStatus.NextWriteAddress;
                var storageState = req.StorageState;
                var storageInfo = ParsedRecord.Load(new PrintRecordEntry
                {
                    Data = PrintRecordMapper.ToDTO(record),
                    State = EntryState.From(storageState)
                });

                var entry = this.ToIdentifableRecord(record, (uint)nextWriteAddress, storageInfo.GetBlocksCount());

                await AccessStorageTransactionAsync(req, storageInfo, entry, cancellationToken).ConfigureAwait(false);

                return storageState;
            }, cancellationToken).ConfigureAwait(false);

            return new PrintResult(null);
        }

        /// <summary>
        /// Same as PrintAsync, except the task carries no result and the mapper is the
        /// external-communication one.
        /// </summary>
        public Task SendExternalCommunicationAsync(ExternalCommunicationRecord record, CancellationToken cancellationToken)
        {
            if (record == null) throw new ArgumentNullException(nameof(record));

            return this.efMemoryStorage.ExecuteAsync(async (StorageWriteSession req) =>
            {
                var nextWriteAddress = req.SwissBitStatus.NextWriteAddress;
                var storageState = req.StorageState;
                var storageInfo = ParsedRecord.Load(new ExternalCommunicationRecordEntry
                {
                    Data = ExternalCommunicationRecordMapper.ToDTO(record),
                    State = EntryState.From(storageState)
                });

                var entry = this.ToIdentifableRecord(record, (uint)nextWriteAddress, storageInfo.GetBlocksCount());

                await AccessStorageTransactionAsync(req, storageInfo, entry, cancellationToken).ConfigureAwait(false);

                return storageState;
            }, cancellationToken);
        }

        /// <summary>
        /// Order matters: the index entry is inserted before ComputeMac runs on the parsed record,
        /// and the commit happens only if both succeed. If either throws, the rollback drops the
        /// index entry and the original exception is rethrown.
        /// </summary>
        private static async Task AccessStorageTransactionAsync(
            StorageWriteSession req,
            MacInput storageInfo,
            StorageEntry indexTableEntry,
            CancellationToken cancellationToken)
        {
            var indexTable = req.IndexTable;

            var dbTransaction = indexTable.BeginTransaction();

            try
            {
                var options = new InsertOptionsBuilder().SetTransaction(dbTransaction).Build();

                await indexTable.InsertAsync(indexTableEntry, options, cancellationToken).ConfigureAwait(false);

                req.ComputeMac(storageInfo);

                // Commit and rollback use CancellationToken.None, so caller cancellation cannot
                // leave the transaction open.
                await dbTransaction.CommitAsync(CancellationToken.None).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                await dbTransaction.RollbackAsync(CancellationToken.None).ConfigureAwait(false);

                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Throw(ex);
            }
        }

        /// <summary>
        /// Address and BlocksCount are set the same way whatever the record type, so the entry
        /// locates the record's blocks on the device.
        /// </summary>
        private StorageEntry ToIdentifableRecord(Record record, uint address, int blocksCount)
        {
            // Prints and external communication keep only their place in the index, as unknown entries.
            var value = record is PrintRecord or ExternalCommunicationRecord ? new UnknownEntry() : EntryHelper.Create(record);
            value.Address = address;
            value.BlocksCount = (uint)blocksCount;

            return value;
        }

        /// <summary>
        /// Reports Unknown for any drawer pin, without touching storage.
        /// </summary>
        public Task<PrinterStatus> GetPrinterStatus(DrawerPin drawerPin, CancellationToken cancellationToken)
        {
            return Task.FromResult(PrinterStatus.Unknown);
        }

        /// <summary>
        /// Only the disposing path releases the storage; a false argument just marks the instance
        /// disposed.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (this.disposed is false)
            {
                if (disposing)
                {
                    this.efMemoryStorage.Dispose();
                }

                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppresses finalization, since the managed resource has already been released.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Runs the handler on the reporting thread, before Report returns.
        /// </summary>
        private sealed class SynchronousProgress<T>(Action<T> handler) : IProgress<T>
        {
            /// <summary>
            /// Calls the handler directly on the reporting thread, which the progress proxy in
            /// UploadMemoryStreamPartAsync relies on.
            /// </summary>
            public void Report(T value) => handler(value);
        }
    }
}
