/*
 * Forwards every repository, certificate, identity, connection and printer-status member to one
 * inner repository that a subclass supplies through the abstract Repository property. Nothing is
 * transformed: each method returns the inner task as is, each property reads the inner value, and
 * each event accessor subscribes to the inner event. Members of the extra interfaces reach the
 * inner object by casting, so the supplied repository has to implement those interfaces for those
 * members to work. Disposal only marks the object as disposed.
 */
using App.ValidationRules;
using WellaLio;
using Utilities;
using WellaLio.Core.Data;
using WellaLio.Core.Services;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Data.Records;
using IPrinterStatusProvider = Utilities.IPrinterStatusProvider;
using IRecordRepository = App.ValidationRules.IRecordRepository;

namespace Storage;

/// <summary>
/// The class is abstract because the forwarding target comes only from a subclass. It adds no state
/// beyond its disposed flag.
/// </summary>
abstract class ForwardingRepository : IRecordRepository, IIdentityRecordStore,
     ICertificateStore, IConnectionProvider, IPrinterStatusProvider, IPrinterStatusRepository, IDisposable
{
    private bool m_Disposed;

    /// <summary>
    /// The value is read on every call and never stored, so a subclass may return a different
    /// repository over time. Each call goes to whichever one it returns at that moment.
    /// </summary>
    protected abstract IRecordRepository Repository { get; }

    public bool IsVirtual => Repository.IsVirtual;

    public StorageModel StorageModel => Repository.StorageModel;

    public IConnectionMonitor Connection => Repository.Connection;

    public bool IsPrinterReadinessRequired => Repository.IsPrinterReadinessRequired;

    /// <summary>
    /// A handler is added to the repository that is current at add time. If Repository changes
    /// before removal, the remove goes to the new one and the old subscription stays.
    /// </summary>
    public event EventHandler<CertificateRecord> CertificateChanged
    {
        // Casting to ICertificateStore throws InvalidCastException when the inner repository does
        // not implement it. The same holds for every interface cast below.
        add => ((ICertificateStore) Repository).CertificateChanged += value;
        remove => ((ICertificateStore) Repository).CertificateChanged -= value;
    }

    public event EventHandler<IdentityRecord> IdentityChanged
    {
        add => ((IIdentityRecordStore) Repository).IdentityChanged += value;
        remove => ((IIdentityRecordStore) Repository).IdentityChanged -= value;
    }

    /// <summary>
    /// No cast is needed here because this event is reachable through the repository's declared
    /// type.
    /// </summary>
    public event EventHandler<RegistrationRequestRecord> RegistrationRequestChanged
    {
        add => Repository.RegistrationRequestChanged += value;
        remove => Repository.RegistrationRequestChanged -= value;
    }

    /// <summary>
    /// The inner task is returned without awaiting. A synchronous throw from the inner call
    /// therefore surfaces here, and a faulted task is handed back unchanged.
    /// </summary>
    public Task InitializeAsync(CancellationToken token) => Repository.InitializeAsync(token);

    public Task<DistinguishedNameParts?> GetDeviceInfoAsync(CancellationToken token) => Repository.GetDeviceInfoAsync(token);

    public Task<ProductId> GetProductIdAsync(CancellationToken token) => Repository.GetProductIdAsync(token);

    public Task<QueryCountResult> CountRegistrationsAsync(RegistrationQuery query, CancellationToken token)
        => Repository.CountRegistrationsAsync(query, token);

    public Task<IReadOnlyList<CertificateRecord>> FindCertificates(CertificateRecordFilter filter, CancellationToken token) =>
        ((ICertificateStore)Repository).FindCertificates(filter, token);

    public Task<IReadOnlyList<IdentityRecord>> FindIdentities(IdentityRecordFilter filter, CancellationToken token) =>
        ((IIdentityRecordStore)Repository).FindIdentities(filter, token);

    public Task<ReceiptId> GetReceiptIdAsync(ORPCode orp, CancellationToken token)
        => Repository.GetReceiptIdAsync(orp, token);

    public Task<IReadOnlyList<CertificateRecord>> GetCertificates(CancellationToken token) =>
        ((ICertificateStore)Repository).GetCertificates(token);

    public Task<CertificateRecord?> FindCertificate(ORPCode orp, CancellationToken token) =>
        ((ICertificateStore)Repository).FindCertificate(orp, token);

    public Task<IReadOnlyList<IdentityRecord>> GetIdentities(CancellationToken token) =>
        ((IIdentityRecordStore)Repository).GetIdentities(token);

    public Task<IdentityRecord> FindIdentity(ORPCode orp, CancellationToken token) =>
        ((IIdentityRecordStore)Repository).FindIdentity(orp, token);

    public Task<LocationRegistrationRecordExchange> GetLocationRegistrationAsync(ORPCode orp, CancellationToken token) =>
        Repository.GetLocationRegistrationAsync(orp, token);

    public Task<IReadOnlyList<LocationRegistrationRecordExchange>> GetAllLocationRegistrationsAsync(CancellationToken token) =>
        Repository.GetAllLocationRegistrationsAsync(token);

    public Task<ReceiptRegistrationRecordExchange> GetReceiptRegistrationAsync(ReceiptId receiptId, CancellationToken token) =>
        Repository.GetReceiptRegistrationAsync(receiptId, token);

    public Task<RegistrationExchangeCursorResult> GetRegistrationCursorAsync(CancellationToken token)
        => Repository.GetRegistrationCursorAsync(token);

    public Task<QueryResult<RegistrationRecordExchange>> QueryRegistrationsAsync(RegistrationQuery query, CancellationToken token)
        => Repository.QueryRegistrationsAsync(query, token);

    public Task<IReadOnlyList<RegistrationRecordExchange>> GetAllRegistrationsAsync(CancellationToken token)
        => Repository.GetAllRegistrationsAsync(token);

    public Task<IIndexTableStatus> GetIndexTableStatusAsync(CancellationToken token) =>
        Repository.GetIndexTableStatusAsync(token);

    /// <summary>
    /// If the inner GetPrinterStatusInfoAsync throws before returning a task, as one that throws
    /// NotSupportedException directly does, the exception surfaces at this call.
    /// </summary>
    public Task<PrinterStatusInfo> GetPrinterStatusInfoAsync(CancellationToken token) =>
        ((IPrinterStatusRepository)Repository).GetPrinterStatusInfoAsync(token);

    public Task<StorageInfo> GetStorageInfoAsync(CancellationToken token) =>
        Repository.GetStorageInfoAsync(token);

    public Task SubmitReceiptRegistrationAsync(ReceiptRegistrationRequestRecord record, CancellationToken token) =>
        Repository.SubmitReceiptRegistrationAsync(record, token);

    public Task SubmitReceiptRegistrationResponseAsync(ReceiptRegistrationResponseRecord record, CancellationToken token) =>
        Repository.SubmitReceiptRegistrationResponseAsync(record, token);

    public Task SubmitLocationRegistrationAsync(LocationRegistrationRequestRecord record, CancellationToken token) =>
        Repository.SubmitLocationRegistrationAsync(record, token);

    public Task SubmitLocationRegistrationResponseAsync(LocationRegistrationResponseRecord record, CancellationToken token) =>
        Repository.SubmitLocationRegistrationResponseAsync(record, token);

    public Task<PrintResult> PrintAsync(PrintRecord record, CancellationToken token) =>
        Repository.PrintAsync(record, token);

    public Task SendExternalCommunicationAsync(ExternalCommunicationRecord record, CancellationToken token) =>
        Repository.SendExternalCommunicationAsync(record, token);

    public Task SaveIdentity(IdentityRecord record, CancellationToken token) =>
        ((IIdentityRecordStore)Repository).SaveIdentity(record, token);

    public Task SaveCertificate(CertificateRecord record, CancellationToken token) =>
        ((ICertificateStore)Repository).SaveCertificate(record, token);

    public Task<PrinterStatus> GetPrinterStatus(DrawerPin input, CancellationToken token) =>
        ((IPrinterStatusProvider)Repository).GetPrinterStatus(input, token);

    /// <summary>
    /// The progress reporter may be null and is passed on unchanged, along with the restoration
    /// mode.
    /// </summary>
    public Task RestoreIndexTableAsync(IndexTableRestorationMode mode,
        IProgress<IIndexTableRestorationStatus>? progress,
        CancellationToken token) => Repository.RestoreIndexTableAsync(mode, progress, token);

    public Task<IMemoryStreamingStatus> UploadMemoryStreamAsync(Stream applicationCertificateStream,
        IProgress<IMemoryStreamingStatus> progress, CancellationToken token) =>
        ((IConnectionProvider)Repository)
            .UploadMemoryStreamAsync(applicationCertificateStream, progress, token);

    /// <summary>
    /// The chunk number is passed on as is; which part it selects is up to the inner provider.
    /// </summary>
    public Task<IMemoryStreamingStatus> UploadMemoryStreamPartAsync(Stream applicationCertificateStream, uint chunk,
        IProgress<IMemoryStreamingStatus> progress, CancellationToken token) =>
        ((IConnectionProvider)Repository)
            .UploadMemoryStreamPartAsync(applicationCertificateStream, chunk, progress, token);

    /// <summary>
    /// Only sets the flag; the inner repository is not disposed here. A subclass that owns the
    /// repository can override this method and call the base.
    /// </summary>
    protected virtual void ReleaseResources(bool disposing)
    {
        if (m_Disposed)
            return;

        m_Disposed = true;

    }

    public void Dispose()
    {
        // Suppressing finalization after the explicit release keeps the finalizer from calling
        // ReleaseResources a second time.
        ReleaseResources(true);
        GC.SuppressFinalize(this);
    }

    ~ForwardingRepository()
    {
        // Runs only if Dispose was never called. It passes false so that an override can skip
        // touching other managed objects.
        ReleaseResources(false);
    }
}
