/*
 * Writes records into the device's block memory and keeps a transactional index of them.
 * FlushScope compares the pending block count against a threshold cached in session.Storage. When
 * the count passes that threshold, it writes a summary record through QueryBlocks and WriteRecord.
 * WriteRecord inserts the index entry inside a database transaction, then exports the serialized
 * data with ReadSessionRecordAsync. It commits the transaction and completes the lock scope only
 * after that export succeeds. The session's storage state is then updated from the new entry.
 */
using System;
using System.Data.Common;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using App.RegistrationSync;
using App.ValidationRules;
using BlockStorage;
using CollectionExtensions;
using Commands;
using Messages;
using Microsoft.Extensions.Logging;
using WellaLio;
using Utilities;
using WellaLio.Core.Services;
using WellaLio.Core.Data.Records;
using WellaLio.Core.Exceptions;
using WellaLio.Storage.Indexing.Domain;
using WellaLio.Storage.Indexing.Helpers;
using App.Printing.Storage;
using IPrinterStatusProvider = Utilities.IPrinterStatusProvider;
using IRecordRepository = App.ValidationRules.IRecordRepository;

namespace Storage
{
        internal abstract partial class CashRegisterDevice : IRecordRepository, IIdentityRecordStore, ICertificateStore, IConnectionProvider, IPrinterStatusProvider, IPrinterStatusRepository, IDisposable
        {
                /// <summary>
                /// Only compares and stores nothing; when storage has no DIC yet (null), any DIC
                /// passes, otherwise a differing one throws DICMismatchStorageException.
                /// </summary>
                private async Task SaveCashRegisterRecordAsync(DeviceSession session, CashRegisterRecord cashRegister)
                {
                        var dic = cashRegister.GetDIC();

                        var storageDic = await this.LoadStorageProductInfo(session).ConfigureAwait(false);
                        if (storageDic is not null && !DistinguishedNameParts.Equals(dic, storageDic))
                        {
                                throw new DICMismatchStorageException($"{Strings.lu()}{storageDic}{Strings.lV()}{dic}{Strings.W()}");
                        }
                }

                /// <summary>
                /// Returns true only when a summary record was written in this call; the threshold
                /// is computed once per session and then reused from session.Storage.
                /// </summary>
                private async Task<bool> FlushScope(DeviceSession session)
                {
                        IndexEntry? lastMemoryEntry = null;
                        uint? maxUsedBlocksCountBeforeBackup = session.Storage.MaxUsedBlocksCountBeforeBackup;
                        if (maxUsedBlocksCountBeforeBackup == null)
                        {
                                lastMemoryEntry = await session.IndexTable.FindLastBackupMemoryPointerAsync(session.AbortToken).ConfigureAwait(false);
                                // The threshold is the block after the last backup pointer plus
                                // 3000, e.g. NextEntryAddress 1200 gives 4200; with no backup
                                // pointer it is 3000.
                                maxUsedBlocksCountBeforeBackup = (uint)(lastMemoryEntry?.NextEntryAddress ?? 0) + 3000u;
                                session.Storage.MaxUsedBlocksCountBeforeBackup = maxUsedBlocksCountBeforeBackup;
                        }

                        var blocksCount = await this.CountPendingRequests(session).ConfigureAwait(false);
                        // A strict comparison, so with a threshold of 4200, a count of 4200 does
                        // not trigger and 4201 does.
                        var backupNeeded = maxUsedBlocksCountBeforeBackup < blocksCount;
                        if (backupNeeded)
                        {
                                // Reuses the pointer already looked up above when the threshold
                                // was just computed, avoiding a second index search.
                                lastMemoryEntry ??= await session.IndexTable.FindLastBackupMemoryPointerAsync(session.AbortToken).ConfigureAwait(false);

                                var entry = await this.QueryBlocks(session, lastMemoryEntry?.Address).ConfigureAwait(false);
                                // Moves the threshold 3000 blocks past the newly written summary
                                // entry, so the next summary is due only after that much further
                                // growth.
                                maxUsedBlocksCountBeforeBackup = entry.NextEntryAddress + 3000u;
                                session.Storage.MaxUsedBlocksCountBeforeBackup = maxUsedBlocksCountBeforeBackup;
                                this.Logger.LogDebug(Strings.GetTableString2617(), 3000u);
                        }

                        return backupNeeded;
                }

                /// <summary>
                /// Summarises blocks from the given address onward (null when no backup pointer
                /// exists) and persists the summary as an ordinary record.
                /// </summary>
                private async Task<StorageEntry> QueryBlocks(DeviceSession session, uint? address)
                {
                        var summary = await this.CollectBlocks(session, address).ConfigureAwait(false);
                        return await this.WriteRecord(session, (Record)summary).ConfigureAwait(false);
                }

                /// <summary>
                /// PrintRecord instances are rejected here and a null record throws before any
                /// storage is touched.
                /// </summary>
                private async Task<StorageEntry> WriteRecord(DeviceSession session, Record record)
                {
                        if (record == null)
                        {
                                throw new ArgumentNullException(Strings.nS());
                        }

                        if (record is PrintRecord)
                        {
                                throw new ArgumentException(Strings.GetTableString2618(), Strings.nS());
                        }

                        var entryStore = await this.OpenIndexTableAsync(session, false).ConfigureAwait(false);
                        await this.SaveRecordAsync(session, record).ConfigureAwait(false);

                        var memoryEntry = EntryHelper.Create(record);
                        var memoryEntryData = RecordSerializer.SerializeRecord(record, this.Serializer);

                        // The lock scope ties the registration request tracker to this entry; it
                        // is completed only after the commit further down.
                        var requestTracker = await this.LoadRegistrationHashes(session).ConfigureAwait(false);
                        using var lockHandle = LockFactory.OpenSyncScope(requestTracker, memoryEntry);

                        // The tracker fingerprint is stamped into the header before the block is
                        // sized and written, so the stored data carries it.
                        memoryEntryData.Header.UnprocessedRequestsSignature = requestTracker.GetFingerprint();

                        // The entry's address is taken from the same pending-block count that
                        // FlushScope compares against its threshold.
                        var address = await this.CountPendingRequests(session).ConfigureAwait(false);
                        memoryEntry.Address = address;
                        memoryEntry.BlocksCount = ((IStorageSizing)this.Memory).GetBlockCount(memoryEntryData);

                        using DbTransaction dbcontextTran = entryStore.BeginTransaction();
                        var options = new InsertOptionsBuilder().SetTransaction(dbcontextTran).SetSkipValidation(false).Build();
                        // A foreign-key failure is rewrapped with the request UUID only for
                        // registration responses; for other record types the exception propagates
                        // unchanged.
                        try
                        {
                                await this.ProcessSessionAsync(memoryEntry, options, entryStore, session.AbortToken).ConfigureAwait(false);
                        }
                        catch (ForeignKeyConstraintException ex) when (record is RegistrationResponseRecord memoryEntryForeign)
                        {
                                throw new StorageException($"{Strings.GetTableString2619()}{memoryEntryForeign.Request.UUID}{Strings.GetTableString2620()}", ex);
                        }

                        // The block is exported while the transaction is still open, so a failed
                        // export leaves the index insert uncommitted and the disposed transaction
                        // discards it.
                        await this.ReadSessionRecordAsync(session, memoryEntryData).ConfigureAwait(false);
                        session.Storage.LatestMemoryEntryHeader = memoryEntryData.Header;

                        dbcontextTran.Commit();

                        // Completing the lock only after the commit means an exception anywhere
                        // above leaves the scope uncompleted when it is disposed.
                        lockHandle.Complete();

                        session.Storage.UpdateFromEntry(memoryEntry);

                        return memoryEntry;
                }

                /// <summary>
                /// Despite the name, this writes the serialized source into block memory and
                /// returns the range it occupied.
                /// </summary>
                private async Task<LoadResult> ReadSessionRecordAsync(DeviceSession session, EntrySource source)
                {
                        if (source == null)
                        {
                                throw new ArgumentNullException(Strings.cK());
                        }

                        // The session is verified (index integrity, licence) before the export starts.
                        await this.VerifySessionAsync(session).ConfigureAwait(false);

                        try
                        {
                                var stopwatch = Stopwatch.StartNew();
                                this.Logger.LogDebug(Strings.GetTableString2621());

                                var exported = await ((IStorageSizing)this.Memory).WriteBlockAsync(source, session.AbortToken).ConfigureAwait(false);

                                stopwatch.Stop();
                                // The session's memory block count becomes the end address of the
                                // written range, e.g. address 500 with 4 blocks gives the end
                                // address computed by GetEndAddress.
                                session.Storage.SetMemoryBlocksCount(BlockRangeExtensions.GetEndAddress(exported));

                                this.Logger.LogDebug(Strings.GetTableString2622(), exported.BlocksCount, stopwatch.ElapsedMilliseconds);
                                this.Logger.LogInformation(Strings.GetTableString2623(), exported.Address, exported.BlocksCount);
                                return exported;
                        }
                        catch (OperationCanceledException)
                        {
                                // Cancellation is logged only as a warning and rethrown unchanged,
                                // so callers still observe the cancellation.
                                this.Logger.LogWarning(Strings.GetTableString2624());
                                throw;
                        }
                        catch (Exception ex)
                        {
                                // Any other failure is logged with its exception and rethrown, so
                                // WriteRecord never reaches its commit.
                                this.Logger.LogError(ex, Strings.GetTableString2625());
                                throw;
                        }
                }
        }
}
