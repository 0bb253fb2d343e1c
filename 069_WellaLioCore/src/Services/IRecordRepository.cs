/*
 * Record store that joins the identity, certificate, memory streaming, cash drawer and printer
 * status contracts with registration storage. It exposes a connection whose state can be watched,
 * storage and index table information, and index table restoration. Registration exchanges can be
 * queried singly, as the latest ones, as counts, as query results or through a cursor. InsertAsync
 * has one overload per record kind, with receipt and location request and response records stored
 * separately, and RegistrationRequestInserted reports inserted requests.
 */
using System.Threading;
using System.Threading.Tasks;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Data.Records;

namespace WellaLio.Core.Services
{
    public interface IRecordRepository : IIdentityRecordRepository, ICertificateRecordRepository, IMemoryFileStreamer, ICashDrawerService, IPrinterStatusProvider, System.IDisposable
    {
        event System.EventHandler<RegistrationRequestRecord> RegistrationRequestInserted;

        IRecordRepositoryConnection Connection { get; }

        Task InitializeAsync(CancellationToken cancellationToken);

        Task<ProductId> GetStorageProductIdAsync(CancellationToken cancellationToken);

        Task<StorageInfo> GetStorageInfoAsync(CancellationToken cancellationToken);

        Task<ReceiptId> FindLastReceiptIdAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken);

        Task<LocationRegistrationRecordExchange> FindLatestLocationRegistrationAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken);

        Task<System.Collections.Generic.IReadOnlyList<LocationRegistrationRecordExchange>> FindLatestLocationRegistrationsAsync(LocationRegistrationFilter filter, CancellationToken cancellationToken);

        Task<ReceiptRegistrationRecordExchange> FindReceiptRegistrationAsync(ReceiptId receiptId, CancellationToken cancellationToken);

        /// <summary>
        /// Counts with the same RegistrationQuery type that FindRegistrationsAsync and the cursor
        /// lookup take.
        /// </summary>
        Task<QueryCountResult> CountRegistrationsAsync(RegistrationQuery query, CancellationToken cancellationToken);

        Task<System.Collections.Generic.IReadOnlyList<RegistrationRecordExchange>> FindLatestFailedRegistrationsAsync(CancellationToken cancellationToken);

        Task<QueryResult<RegistrationRecordExchange>> FindRegistrationsAsync(RegistrationQuery query, CancellationToken cancellationToken);

        /// <summary>
        /// Cursor form of FindRegistrationsAsync over the same RegistrationQuery.
        /// </summary>
        Task<RegistrationExchangeCursorResult> FindRegistrationExchangeCursorAsync(RegistrationQuery query, CancellationToken cancellationToken);

        Task InsertAsync(ReceiptRegistrationRequestRecord record, CancellationToken cancellationToken);

        Task InsertAsync(ReceiptRegistrationResponseRecord record, CancellationToken cancellationToken);

        Task InsertAsync(LocationRegistrationRequestRecord record, CancellationToken cancellationToken);

        Task InsertAsync(LocationRegistrationResponseRecord record, CancellationToken cancellationToken);

        /// <summary>
        /// Unlike the other inserts, storing a PrintRecord returns a PrinterStatus.
        /// </summary>
        Task<PrinterStatus> InsertAsync(PrintRecord record, CancellationToken cancellationToken);

        /// <summary>
        /// Progress is reported as IIndexTableRestorationStatus, and the mode selects full or
        /// backwards partial restoration.
        /// </summary>
        Task RestoreIndexTableAsync(IndexTableRestorationMode mode, System.IProgress<IIndexTableRestorationStatus> progress, CancellationToken cancellationToken);

        Task<IIndexTableStatus> GetIndexTableStatusAsync(CancellationToken cancellationToken);
    }
}
