using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using Utilities;
using WellaLio;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Data.Records;

namespace App.ValidationRules;

/// <summary>
/// A storage device seen as a repository of records: it keeps the registration requests and
/// responses, the printed documents and the external communication, answers queries over them
/// through its index table, and reports its product, capacity and connection.
/// </summary>
internal interface IRecordRepository : IDisposable
{
    /// <summary>
    /// Raised with the request record that changed.
    /// </summary>
    event EventHandler<RegistrationRequestRecord> RegistrationRequestChanged;

    bool IsVirtual { get; }

    StorageModel StorageModel { get; }

    IConnectionMonitor Connection { get; }

    bool IsPrinterReadinessRequired { get; }

    Task InitializeAsync(CancellationToken cancellationToken);

    /// <summary>
    /// The result is nullable, so callers must handle a device that gives no distinguished name
    /// parts.
    /// </summary>
    Task<DistinguishedNameParts?> GetDeviceInfoAsync(CancellationToken cancellationToken);

    Task<ProductId> GetProductIdAsync(CancellationToken cancellationToken);

    Task<StorageInfo> GetStorageInfoAsync(CancellationToken cancellationToken);

    Task<QueryCountResult> CountRegistrationsAsync(RegistrationQuery query, CancellationToken cancellationToken);

    Task<ReceiptId> GetReceiptIdAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken);

    Task<LocationRegistrationRecordExchange> GetLocationRegistrationAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken);

    Task<IReadOnlyList<LocationRegistrationRecordExchange>> GetAllLocationRegistrationsAsync(CancellationToken cancellationToken);

    Task<ReceiptRegistrationRecordExchange> GetReceiptRegistrationAsync(ReceiptId receiptId, CancellationToken cancellationToken);

    Task<RegistrationExchangeCursorResult> GetRegistrationCursorAsync(CancellationToken cancellationToken);

    Task<QueryResult<RegistrationRecordExchange>> QueryRegistrationsAsync(RegistrationQuery query, CancellationToken cancellationToken);

    Task<IReadOnlyList<RegistrationRecordExchange>> GetAllRegistrationsAsync(CancellationToken cancellationToken);

    Task<IIndexTableStatus> GetIndexTableStatusAsync(CancellationToken cancellationToken);

    /// <summary>
    /// progress may be null when the caller wants no restoration reports.
    /// </summary>
    Task RestoreIndexTableAsync(IndexTableRestorationMode mode, IProgress<IIndexTableRestorationStatus>? progress, CancellationToken cancellationToken);

    Task SubmitReceiptRegistrationAsync(ReceiptRegistrationRequestRecord record, CancellationToken cancellationToken);

    Task SubmitReceiptRegistrationResponseAsync(ReceiptRegistrationResponseRecord record, CancellationToken cancellationToken);

    Task SubmitLocationRegistrationAsync(LocationRegistrationRequestRecord record, CancellationToken cancellationToken);

    Task SubmitLocationRegistrationResponseAsync(LocationRegistrationResponseRecord record, CancellationToken cancellationToken);

    Task<PrintResult> PrintAsync(PrintRecord record, CancellationToken cancellationToken);

    Task SendExternalCommunicationAsync(ExternalCommunicationRecord record, CancellationToken cancellationToken);
}
