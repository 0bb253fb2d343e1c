/*
 * Reads status and identity data from the cash register's storage. Each public entry point takes
 * the shared Lock before doing any work, and most of them also open a DeviceSession. Several
 * values are computed once and then cached on session.Storage for reuse: the memory block count,
 * the tracker of unprocessed registration requests, and the distinguished name parts. Printer
 * status is read under the same lock, and any failure there is turned into a NotAvailable result
 * with a logged warning.
 */
using App.RegistrationSync;
using App.ValidationRules;
using BlockStorage;
using Commands;
using Messages;
using Microsoft.Extensions.Logging;
using WellaLio;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Utilities;
using WellaLio.Core.Services;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Records;
using WellaLio.Storage.Indexing.Domain;
using IPrinterStatusProvider = Utilities.IPrinterStatusProvider;
using IRecordRepository = App.ValidationRules.IRecordRepository;

namespace Storage
{
    internal abstract partial class CashRegisterDevice : IRecordRepository, IIdentityRecordStore, ICertificateStore,
        IConnectionProvider, IPrinterStatusProvider, IPrinterStatusRepository, IDisposable
    {
        /// <summary>
        /// Holding Lock for the whole method makes both counts come from one session. The record
        /// count is taken first, then the pending count, and both go into the returned status.
        /// </summary>
        public async Task<IIndexTableStatus> GetIndexTableStatusAsync(CancellationToken cancellationToken)
        {
            using (await Lock.AcquireAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false))
            {
                using (DeviceSession session = await OpenSessionAsync(cancellationToken)
                           .ConfigureAwait(continueOnCapturedContext: false))
                {
                    uint firstValue = await CountRecords(session).ConfigureAwait(continueOnCapturedContext: false);
                    uint secondValue = await CountPendingRequests(session)
                        .ConfigureAwait(continueOnCapturedContext: false);
                    return new IndexTableStatus(firstValue, secondValue);
                }
            }
        }

        private async Task<uint> CountPendingRequests(DeviceSession session)
        {
            // blockLock guards the cached block count on its own, and waits on session.AbortToken
            // so the wait ends if the session is aborted.
            using (await blockLock.AcquireAsync(session.AbortToken).ConfigureAwait(continueOnCapturedContext: false))
            {
                uint? count = session.Storage.GetMemoryBlocksCount();
                // A stored value, including zero, is returned without asking the device. Otherwise
                // the device's NextWriteBlockOffset is used as the count: an offset of 42 is
                // returned as 42 and also stored for later calls.
                if (count.HasValue)
                {
                    return count.Value;
                }

                uint nextWriteBlockOffset = (await Memory.GetCapacityAsync(session.AbortToken)
                    .ConfigureAwait(continueOnCapturedContext: false)).NextWriteBlockOffset;
                session.Storage.SetMemoryBlocksCount(nextWriteBlockOffset);
                return nextWriteBlockOffset;
            }
        }

        private async Task<RequestTracker> LoadRegistrationHashes(DeviceSession session)
        {
            // The tracker is built lazily, once per session storage. Later calls return the same
            // instance, including any changes made to it since it was created.
            RequestTracker registrationRequests = session.Storage.UnprocessedRegistrationRequestsHashBuilder;
            if (registrationRequests == null)
            {
                ILogger<RequestTracker> logger = loggerFactory.CreateLogger<RequestTracker>();
                registrationRequests = new RequestTracker(logger);
                IReadOnlyList<RegistrationRequestUuidOriginUuidPair> pairs = await session.IndexTable
                    .FindUnprocessedRegistrationRequestOriginUuidUuidPairsAsync(session.AbortToken)
                    .ConfigureAwait(continueOnCapturedContext: false);
                // The origin UUID is passed to Request first and the request's own UUID second.
                IEnumerable<Request> list = pairs.Select(pair => new Request(pair.OriginUUID, pair.UUID));
                registrationRequests.TrackRange(list);
                session.Storage.UnprocessedRegistrationRequestsHashBuilder = registrationRequests;
            }

            return registrationRequests;
        }

        private async Task<EntryStore> OpenIndexTableAsync(DeviceSession session, bool forceRefresh)
        {
            // Passing true flushes pending scope data before the index table is handed back.
            // Passing false returns session.IndexTable untouched.
            if (forceRefresh)
            {
                await FlushScope(session).ConfigureAwait(continueOnCapturedContext: false);
            }

            return session.IndexTable;
        }

        public async Task<PrinterStatusInfo> GetPrinterStatusInfoAsync(CancellationToken cancellationToken)
        {
            using (await Lock.AcquireAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false))
            {
                try
                {
                    return await printerOptions.GetPrinterStatusInfoAsync(cancellationToken)
                        .ConfigureAwait(continueOnCapturedContext: false);
                }
                catch (Exception exception)
                {
                    Logger.LogWarning(exception, Strings.GetTableString2603());
                    return PrinterStatusInfo.NotAvailable;
                }
            }
        }

        private async Task<DistinguishedNameParts> LoadStorageProductInfo(DeviceSession session)
        {
            DistinguishedNameParts storageDic = session.Storage.StorageDic;
            if (storageDic != null)
            {
                return storageDic;
            }

            IdentityRecord identityRecord = await LoadIdentityRecord(session)
                .ConfigureAwait(continueOnCapturedContext: false);
            CertificateRecord certificateRecord = await LoadCertificateRecord(session)
                .ConfigureAwait(continueOnCapturedContext: false);
            DistinguishedNameParts identityDic = identityRecord?.GetDIC();
            DistinguishedNameParts certificateDic = certificateRecord?.GetDIC();
            // Mismatched parts are an error only when both records exist. If just one record is
            // present, its parts are used. If neither is, null is stored, which the check at the
            // top treats as "not cached", so the next call loads both records again.
            if (identityDic != null && certificateDic != null && identityDic != certificateDic)
            {
                throw new StorageException(Strings.GetTableString2604());
            }

            DistinguishedNameParts dic = identityDic ?? certificateDic;
            session.Storage.StorageDic = dic;
            return dic;
        }

        public async Task<DistinguishedNameParts> GetDeviceInfoAsync(CancellationToken cancellationToken)
        {
            using (await Lock.AcquireAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false))
            {
                using (DeviceSession session = await OpenSessionAsync(cancellationToken)
                           .ConfigureAwait(continueOnCapturedContext: false))
                {
                    await OpenIndexTableAsync(session, false).ConfigureAwait(continueOnCapturedContext: false);
                    // The result comes from the cache on session storage whenever an earlier call
                    // on that storage has already set it.
                    return await LoadStorageProductInfo(session).ConfigureAwait(continueOnCapturedContext: false);
                }
            }
        }
    }
}
