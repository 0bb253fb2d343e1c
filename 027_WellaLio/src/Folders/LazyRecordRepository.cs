using Microsoft.Extensions.Logging;
using WellaLio.Core.Services;
using System.IO;
using System.Collections.Generic;
using WellaLio;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using System;
using App.Device;
using App.ValidationRules;
using Utilities;
using GarleLia.Results;
using App.Printing.Host;
using App.Transport;
using CollectionExtensions;
using ReceiptMapping;
using App.Printing2;
using App.Printing.Repositories;
using Messages;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Queries;
using WellaLio.Core.Data.Records;
using StorageConfiguration = WellaLio.Configuration.StorageConfiguration;
using IPrinterStatusProvider = Utilities.IPrinterStatusProvider;
using IRecordRepository = App.ValidationRules.IRecordRepository;

namespace Folders;

/// <summary>
/// Represents a default implementation of the record repository
/// </summary>
internal class LazyRecordRepository : IRecordRepository, IIdentityRecordStore, ICertificateStore, IConnectionProvider, IPrinterStatusProvider, IPrinterStatusRepository, IDisposable
{
    /// <summary>
    /// This connection object outlives each backend. Subscribers attach to it once and keep
    /// receiving events across backend releases and re-creations.
    /// </summary>
    private readonly RepositoryConnection connection;
    private readonly Func<IRecordRepository> repositoryFactory;
    private readonly ILogger logger;
    private IRecordRepository? repository;

    /// <summary>
    /// Initialize object instance
    /// </summary>
    /// <param name="storageConfiguration">Repository configuration</param>
    /// <param name="clockSource">Clock source</param>
    /// <param name="date">DateTime provider</param>
    /// <param name="logger">Logger</param>
    /// <param name="loggerFactory">Factory for creating logger</param>
    public LazyRecordRepository(StorageConfiguration storageConfiguration, ClockSource clockSource, IDateTimeProvider date, ILogger logger, ILoggerFactory loggerFactory)
    {
        // The factory captures the constructor arguments, so every re-creation after a disconnect
        // uses the same configuration and services.
        repositoryFactory = () => CreateRepository(storageConfiguration, clockSource, date, logger, loggerFactory);
        connection = new RepositoryConnection();
        this.logger = logger;
    }

    /// <summary>
    /// Gets storage model
    /// </summary>
    public StorageModel StorageModel => Repository.StorageModel;

    /// <summary>
    /// Gets inner base record repository
    /// </summary>
    protected IRecordRepository Repository
    {
        get
        {
            var result = repository;

            if (result is null)
            {
                // The backend is created on first use and cached here. After ReleaseRepository
                // clears the field, the next access through this property builds a fresh backend
                // from the same configuration.
                result = repository = repositoryFactory();

                // The backend's current state is copied before subscribing, so readers of
                // Connection see the backend's state even if it never raises a change event.
                connection.State = result.Connection.State;

                result.Connection.StateChanged += OnConnectionStateChanged;

                // The last error is copied the same way, so an error the backend recorded before
                // the subscription is not lost.
                connection.LastError = result.Connection.LastError;

                // Every subscription made here has a matching unsubscription in ReleaseRepository.
                // Keep the two lists in step, or a released backend will keep raising events into
                // this instance.
                result.Connection.Error += OnConnectionErrorRaised;
                result.RegistrationRequestChanged += OnRegistrationRequestCreated;
                ((ICertificateStore)result).CertificateChanged += OnCertificateCreated;
                ((IIdentityRecordStore)result).IdentityChanged += OnIdentityCreated;
            }

            return result;
        }
    }

    /// <summary>
    /// Gets connection service
    /// </summary>
    public IConnectionMonitor Connection => connection;

    /// <summary>
    /// Gets value indicating if it is a virtual device
    /// </summary>
    public bool IsVirtual => Repository.IsVirtual;

    /// <summary>
    /// Gets value indicating if a valid printer readiness state is required
    /// </summary>
    public bool IsPrinterReadinessRequired => Repository.IsPrinterReadinessRequired;

    #region Events
    public event EventHandler<RegistrationRequestRecord>? RegistrationRequestChanged;
    public event EventHandler<IdentityRecord>? IdentityChanged;
    public event EventHandler<CertificateRecord>? CertificateChanged;
    #endregion

    #region IIdentityRecordStore Members
    /// <summary>
    /// Fetches a list of <see cref="IdentityRecord"/> instances according to the <paramref name="filter"/>
    /// </summary>
    /// <param name="filter">Requested filter</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>A task representing asynchronous operation, which result contain a list of fetched instances</returns>
    public Task<IReadOnlyList<IdentityRecord>> FindIdentities(IdentityRecordFilter filter, CancellationToken cancellationToken)
        => ((IIdentityRecordStore)Repository).FindIdentities(filter, cancellationToken);
    /// <summary>
    /// Fetches a list of all <see cref="IdentityRecord"/> instances
    /// </summary>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>A task representing asynchronous operation, which result contain a list of fetched instances</returns>
    public Task<IReadOnlyList<IdentityRecord>> GetIdentities(CancellationToken cancellationToken)
        => ((IIdentityRecordStore)Repository).GetIdentities(cancellationToken);
    /// <summary>
    /// Fetches an instance of <see cref="IdentityRecord"/> indentified by given <paramref name="orp"/>
    /// </summary>
    /// <param name="orp">ORP</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>A task representing asynchronous operation, which result contain fetched instance</returns>
    public Task<IdentityRecord?> FindIdentity(ORPCode orp, CancellationToken cancellationToken)
        => ((IIdentityRecordStore)Repository).FindIdentity(orp, cancellationToken);
    /// <summary>
    /// Saves or update the <see cref="IdentityRecord"/>
    /// </summary>
    /// <param name="record">Record to create or update</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>A task representing asynchronous operation</returns>
    public Task SaveIdentity(IdentityRecord record, CancellationToken cancellationToken)
        => ((IIdentityRecordStore)Repository).SaveIdentity(record, cancellationToken);
    #endregion

    #region ICertificateStore Members
    /// <summary>
    /// Fetches a list of <see cref="CertificateRecord"/> instances according to the <paramref name="filter"/>
    /// </summary>
    /// <param name="filter">Requested filter</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>A task representing asynchronous operation, which result contain a list of fetched instances</returns>
    public Task<IReadOnlyList<CertificateRecord>> FindCertificates(CertificateRecordFilter filter, CancellationToken cancellationToken)
        => ((ICertificateStore)Repository).FindCertificates(filter, cancellationToken);
    /// <summary>
    /// Fetches a list of all <see cref="CertificateRecord"/> instances
    /// </summary>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>A task representing asynchronous operation, which result contain a list of fetched instances</returns>
    public Task<IReadOnlyList<CertificateRecord>> GetCertificates(CancellationToken cancellationToken)
        => ((ICertificateStore)Repository).GetCertificates(cancellationToken);
    /// <summary>
    /// Fetches an instance of <see cref="CertificateRecord"/> indentified by given <paramref name="orp"/>
    /// </summary>
    /// <param name="orp">ORP</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>A task representing asynchronous operation, which result contain fetched instance</returns>
    public Task<CertificateRecord?> FindCertificate(ORPCode orp, CancellationToken cancellationToken)
        => ((ICertificateStore)Repository).FindCertificate(orp, cancellationToken);
    /// <summary>
    /// Saves or update the <see cref="CertificateRecord"/>
    /// </summary>
    /// <param name="record">Record to create or update</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>A task representing asynchronous operation</returns>
    public Task SaveCertificate(CertificateRecord record, CancellationToken cancellationToken)
        => ((ICertificateStore)Repository).SaveCertificate(record, cancellationToken);
    #endregion

    #region IConnectionProvider Members
    /// <summary>
    /// Copy the stream to memory
    /// </summary>
    /// <param name="source">Source to copy from</param>
    /// <param name="progress">Progress record handler</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>Asynchronous operation which result contains <see cref="IMemoryStreamingStatus"/></returns>
    public Task<IMemoryStreamingStatus> UploadMemoryStreamAsync(Stream source, IProgress<IMemoryStreamingStatus> progress,
        CancellationToken cancellationToken)
        => ((IConnectionProvider)Repository).UploadMemoryStreamAsync(source, progress, cancellationToken);

    /// <summary>
    /// Copy the stream to memory
    /// </summary>
    /// <param name="source">Source to copy from</param>
    /// <param name="bufferSize">Buffer size</param>
    /// <param name="progress">Progress record handler</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>Asynchronous operation which result contains <see cref="IMemoryStreamingStatus"/></returns>
    public Task<IMemoryStreamingStatus> UploadMemoryStreamPartAsync(Stream source, uint bufferSize, IProgress<IMemoryStreamingStatus> progress,
        CancellationToken cancellationToken)
        => ((IConnectionProvider)Repository).UploadMemoryStreamPartAsync(source, bufferSize, progress, cancellationToken);
    #endregion

    #region IPrinterStatusProvider Members
    /// <summary>
    /// Gets a printer status for given drawer pin
    /// </summary>
    /// <param name="pin">Drawer pin</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>A task representing asynchronous operation which result contains current printer status</returns>
    public Task<PrinterStatus> GetPrinterStatus(DrawerPin pin, CancellationToken cancellationToken)
        => ((IPrinterStatusProvider)Repository).GetPrinterStatus(pin, cancellationToken);
    #endregion

    #region IPrinterStatusRepository Members
    /// <summary>
    /// Gets a printer status information
    /// </summary>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>Asynchronous operation which result contains <see cref="PrinterStatusInfo"/></returns>
    public Task<PrinterStatusInfo> GetPrinterStatusInfoAsync(CancellationToken cancellationToken)
        => ((IPrinterStatusRepository)Repository).GetPrinterStatusInfoAsync(cancellationToken);
    #endregion

    #region IRecordRepository Members
    /// <summary>
    /// Performs a synchronization of the underlying repository
    /// </summary>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>A task representing asynchronous operation</returns>
    public Task InitializeAsync(CancellationToken cancellationToken)
        => Repository.InitializeAsync(cancellationToken);

    /// <summary>
    /// Gets a DIC
    /// </summary>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>Asynchronous operation which result contains DIC or null</returns>
    public Task<DistinguishedNameParts?> GetDeviceInfoAsync(CancellationToken cancellationToken)
        => Repository.GetDeviceInfoAsync(cancellationToken);

    /// <summary>
    /// Gets a product identification
    /// </summary>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>Asynchronous operation which result contains <see cref="ProductId"/></returns>
    public Task<ProductId> GetProductIdAsync(CancellationToken cancellationToken)
        => Repository.GetProductIdAsync(cancellationToken);

    /// <summary>
    /// Gets a storage information
    /// </summary>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>Asynchronous operation which result contains <see cref="StorageInfo"/></returns>
    public Task<StorageInfo> GetStorageInfoAsync(CancellationToken cancellationToken)
        => Repository.GetStorageInfoAsync(cancellationToken);

    /// <summary>
    /// Gets receipt identifier for given ORPCode
    /// </summary>
    /// <param name="orp">ORPCode</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>Asynchronous operation which result contains <see cref="ReceiptId"/> or null</returns>
    public Task<ReceiptId?> GetReceiptIdAsync(ORPCode orp, CancellationToken cancellationToken)
        => Repository.GetReceiptIdAsync(orp, cancellationToken);

    /// <summary>
    /// Finds location registration for given <paramref name="orp"/> ORPCode
    /// </summary>
    /// <param name="orp">ORPCode</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>Asynchronous operation which result contains found location registration or null</returns>
    public Task<LocationRegistrationRecordExchange?> GetLocationRegistrationAsync(ORPCode orp, CancellationToken cancellationToken)
        => Repository.GetLocationRegistrationAsync(orp, cancellationToken);

    /// <summary>
    /// Fetches a list of all location registrations
    /// </summary>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>Asynchronous operation which result contains a list of <see cref="LocationRegistrationRecordExchange"/></returns>
    public Task<IReadOnlyList<LocationRegistrationRecordExchange>> GetAllLocationRegistrationsAsync(CancellationToken cancellationToken)
        => Repository.GetAllLocationRegistrationsAsync(cancellationToken);

    /// <summary>
    /// Finds receipt registration for given receipt id
    /// </summary>
    /// <param name="receiptId">Receipt id</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>Asynchronous operation which result contains found receipt registration or null</returns>
    public Task<ReceiptRegistrationRecordExchange?> GetReceiptRegistrationAsync(ReceiptId receiptId, CancellationToken cancellationToken)
        => Repository.GetReceiptRegistrationAsync(receiptId, cancellationToken);

    /// <summary>
    /// Counts records according given parameters
    /// </summary>
    /// <param name="query">Requested query</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>Asynchronous operation which result contains a number of queried records</returns>
    public Task<QueryCountResult> CountRegistrationsAsync(RegistrationQuery query, CancellationToken cancellationToken)
        => Repository.CountRegistrationsAsync(query, cancellationToken);

    /// <summary>
    /// Fetches records in registration sort order
    /// </summary>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>Asynchronous operation which result contains a list of <see cref="RegistrationRecordExchange"/></returns>
    public Task<IReadOnlyList<RegistrationRecordExchange>> GetAllRegistrationsAsync(CancellationToken cancellationToken)
        => Repository.GetAllRegistrationsAsync(cancellationToken);

    /// <summary>
    /// Queries records according given parameters
    /// </summary>
    /// <param name="query">Requested query</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>Asynchronous operation which result contains queried records</returns>
    public Task<QueryResult<RegistrationRecordExchange>> QueryRegistrationsAsync(RegistrationQuery query, CancellationToken cancellationToken)
        => Repository.QueryRegistrationsAsync(query, cancellationToken);

    /// <summary>
    /// Opens a cursor over registration exchange records
    /// </summary>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>Asynchronous operation which result contains <see cref="RegistrationExchangeCursorResult"/></returns>
    public Task<RegistrationExchangeCursorResult> GetRegistrationCursorAsync(CancellationToken cancellationToken)
        => Repository.GetRegistrationCursorAsync(cancellationToken);

    /// <summary>
    /// Saves or update the <see cref="ReceiptRegistrationRequestRecord"/> record
    /// </summary>
    /// <param name="record">Record to save</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>A task representing asynchronous operation</returns>
    public Task SubmitReceiptRegistrationAsync(ReceiptRegistrationRequestRecord record, CancellationToken cancellationToken)
        => Repository.SubmitReceiptRegistrationAsync(record, cancellationToken);

    /// <summary>
    /// Saves or update the <see cref="ReceiptRegistrationResponseRecord"/> record
    /// </summary>
    /// <param name="record">Record to save</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>A task representing asynchronous operation</returns>
    public Task SubmitReceiptRegistrationResponseAsync(ReceiptRegistrationResponseRecord record, CancellationToken cancellationToken)
        => Repository.SubmitReceiptRegistrationResponseAsync(record, cancellationToken);

    /// <summary>
    /// Saves or replaces existing <see cref="LocationRegistrationRequestRecord"/> record
    /// </summary>
    /// <param name="record">Record to save</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>A task representing asynchronous operation</returns>
    public Task SubmitLocationRegistrationAsync(LocationRegistrationRequestRecord record, CancellationToken cancellationToken)
        => Repository.SubmitLocationRegistrationAsync(record, cancellationToken);

    /// <summary>
    /// Saves or replaces existing <see cref="LocationRegistrationResponseRecord"/> record
    /// </summary>
    /// <param name="record">Record to save</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>A task representing asynchronous operation</returns>
    public Task SubmitLocationRegistrationResponseAsync(LocationRegistrationResponseRecord record, CancellationToken cancellationToken)
        => Repository.SubmitLocationRegistrationResponseAsync(record, cancellationToken);

    /// <summary>
    /// Saves or replaces existing <see cref="PrintRecord"/> record
    /// </summary>
    /// <param name="record">Record to save</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>Asynchronous operation which result contains <see cref="PrintResult"/> result of save operation</returns>
    public Task<PrintResult> PrintAsync(PrintRecord record, CancellationToken cancellationToken)
        => Repository.PrintAsync(record, cancellationToken);

    /// <summary>
    /// Saves or replaces existing <see cref="ExternalCommunicationRecord"/> record
    /// </summary>
    /// <param name="record">Record to save</param>
    /// <param name="cancellationToken">Cancellation token</param>
    /// <returns>A task representing asynchronous operation</returns>
    public Task SendExternalCommunicationAsync(ExternalCommunicationRecord record, CancellationToken cancellationToken)
        => Repository.SendExternalCommunicationAsync(record, cancellationToken);

    /// <summary>
    /// Like every forwarding member, this call creates the backend if none is held.
    /// </summary>
    public Task RestoreIndexTableAsync(IndexTableRestorationMode mode, IProgress<IIndexTableRestorationStatus>? progress, CancellationToken cancellationToken)
        => Repository.RestoreIndexTableAsync(mode, progress, cancellationToken);

    public Task<IIndexTableStatus> GetIndexTableStatusAsync(CancellationToken cancellationToken)
        => Repository.GetIndexTableStatusAsync(cancellationToken);
    #endregion

    #region IDisposable Members
    /// <summary>
    /// Performs the tasks associated with freeing, releasing, or resetting unmanaged resources
    /// </summary>
    public void Dispose()
    {
        // Disposing only releases the current backend. A later member call would create a new one.
        ReleaseRepository();
    }
    #endregion

    #region Private Members
    /// <summary>
    /// Releases the underlying repository
    /// </summary>
    private void ReleaseRepository()
    {
        // The field is cleared before any teardown. Any access to Repository from this point
        // builds a new backend instead of handing out the one being disposed. A repeated call
        // finds null and does nothing.
        var repository = this.repository;

        this.repository = null;

        if (repository is not null)
        {
            // Handlers are detached before Dispose, so events the backend raises while shutting
            // down never reach this instance's subscribers.
            repository.Connection.StateChanged -= OnConnectionStateChanged;
            repository.Connection.Error -= OnConnectionErrorRaised;
            repository.RegistrationRequestChanged -= OnRegistrationRequestCreated;
            ((ICertificateStore)repository).CertificateChanged -= OnCertificateCreated;
            ((IIdentityRecordStore)repository).IdentityChanged -= OnIdentityCreated;

            // A failure while disposing is logged and swallowed. This lets the connection reset
            // still run, and keeps the exception from escaping into the event handler that
            // triggered the release.
            try
            {
                repository.Dispose();
            }
            catch (Exception error)
            {
                logger.LogWarning(error, Strings.WarningFailedToDisposeRecordRepository);
            }

            // The reset only happens when a backend was actually held. It forces the state to
            // Disconnected and clears the last error, so the shared connection object starts clean
            // for the next backend.
            connection.Reset();
        }
    }

    /// <summary>
    /// Event handler raising an identity created event
    /// </summary>
    /// <param name="sender">Event sender</param>
    /// <param name="record">Identity record</param>
    private void OnIdentityCreated(object? sender, IdentityRecord record)
        => IdentityChanged?.Invoke(this, record);

    /// <summary>
    /// Event handler raising a certificate created event
    /// </summary>
    /// <param name="sender">Event sender</param>
    /// <param name="record">Certificate record</param>
    private void OnCertificateCreated(object? sender, CertificateRecord record)
        => CertificateChanged?.Invoke(this, record);

    /// <summary>
    /// Event handler raising a registration request event
    /// </summary>
    /// <param name="sender">Event sender</param>
    /// <param name="record">Registration request record</param>
    private void OnRegistrationRequestCreated(object? sender, RegistrationRequestRecord record)
        => RegistrationRequestChanged?.Invoke(this, record);

    /// <summary>
    /// Event handler reporting change of connection state
    /// </summary>
    /// <param name="sender">Event sender which has to be <see cref="IConnectionMonitor"/></param>
    /// <param name="change">Information about state change</param>
    private void OnConnectionStateChanged(object? sender, RecordRepositoryConnectionStateChange change)
    {
        // The cached state is updated before subscribers are notified, so handlers that read
        // Connection.State see the new value.
        connection.State = change.NewState;

        connection.RaiseConnectionStateChanged(sender, change);

        // Disconnected event is only real significant event when
        // - can no more use this record repository, because the underlying one is disposed

        if (change.NewState is RecordRepositoryConnectionState.Disconnected)
        {
            // This message is logged before the release so that it precedes any disposal warning
            // in the log.
            logger.LogInformation(Strings.InformationRecordRepositoryDisconnectedDisposingUnderlyingOne);

            // This runs inside the backend's own event callback. The backend is disposed while it
            // is still raising the event, and the next member call creates a new one.
            ReleaseRepository();
        }
    }

    /// <summary>
    /// Event handler reporting an protocol error
    /// </summary>
    /// <param name="sender">Event sender which has to be <see cref="IConnectionMonitor" /></param>
    /// <param name="e">Error information</param>
    private void OnConnectionErrorRaised(object? sender, ErrorEventArgs e)
    {
        // The error is stored before it is raised, so handlers that read Connection.LastError get
        // the same exception they were given.
        connection.LastError = e.GetException();

        connection.RaiseError(sender, e);
    }
    #endregion

    #region Helper Methods
    internal static IRecordRepository CreateRepository(StorageConfiguration storageConfiguration, ClockSource clockSource, IDateTimeProvider date, ILogger logger, ILoggerFactory loggerFactory)
    {
        // The branches below go by the storage model reported by the created client, not the
        // configured one.
        var repositoryClient = Client.ResolveStorage(storageConfiguration.StorageModel, storageConfiguration.Location, StorageDeviceManager.Default);
        var indexTableFilePath = storageConfiguration.IndexTableFilePath;
        var storageModel = repositoryClient.StorageModel;
        var location = storageConfiguration.Location;

        // The in-memory store needs no files, ports or paths.
        if (storageModel == StorageModel.InMemory)
            return CreateInMemoryRepository();

        if (storageModel == StorageModel.ChduSkImage || storageModel == StorageModel.ChduLiteImage)
            return CreateChduRepository(storageModel, storageConfiguration.SerialNumber, indexTableFilePath, loggerFactory, date);

        if (storageModel == StorageModel.SwissBit || storageModel == StorageModel.SwissBitImage)
            return CreateSwissBitRepository(storageModel, location, indexTableFilePath, storageConfiguration.SerialNumber, clockSource, loggerFactory, logger);

        // Any model not matched above is treated as a serial-port device. Unknown models are
        // rejected there.
        return CreateChduSerialRepository(storageModel, location, indexTableFilePath, storageConfiguration.ChduPrinterBaudRate, storageConfiguration.ChduResponseTimeoutMilliseconds, date, clockSource, logger, loggerFactory);
    }

    internal static InMemoryRecordStorage CreateInMemoryRepository()
    {
        var result = new InMemoryRecordStorage();

        // The in-memory store is seeded with one test identity and one test certificate, so
        // identity and certificate lookups return data without any setup.
        result.StoreIdentity(new IdentityRecord(DateTime.Now, CreateIdentity()));
        result.StoreCertificate(new CertificateRecord(DateTime.Now, CreateTestCertificate()));

        return result;
    }

    internal static IRecordRepository CreateChduRepository(StorageModel storageModel, string? serialNumber, string? indexTableFilePath, ILoggerFactory loggerFactory, IDateTimeProvider date)
    {
        var appDataDirectoryPath = GarleLiaPath.ResolvePath(indexTableFilePath);
        var chduStorageModel = StorageModel.Normalize(storageModel);

        // An empty or missing serial number is replaced by a default, so the generated file name
        // always has a serial part.
        if (string.IsNullOrEmpty(serialNumber))
            serialNumber = Strings.DefaultSerialNumber;

        // A resolved path that is an existing directory gets a generated file name appended.
        // Otherwise the path is treated as the file itself.
        if (Directory.Exists(appDataDirectoryPath))
        {
            var fileName = FileNameGenerator.GetFileName(new FileNameContext(chduStorageModel, serialNumber));

            appDataDirectoryPath = Path.Combine(appDataDirectoryPath, fileName);
        }

        // The extension is dropped so that sibling files can be probed. For example, a resolved
        // path of data\x.idx gives the base data\x.
        var basePath = Path.ChangeExtension(appDataDirectoryPath, null);
        // A mark-out file next to the base path wins if it exists. Otherwise the memory image file
        // with the same base name is used.
        var markoutFilePath = File.Exists(basePath + Strings.MarkOutFileExtension) ? basePath + Strings.MarkOutFileExtension : basePath + Strings.MemoryImageExtension;

        // The index table path passed on is the resolved file path, not the raw configured value.
        indexTableFilePath = appDataDirectoryPath;

        if (chduStorageModel == StorageModel.ChduSk)
        {
            return new IndexedStorage(new StorageSettings(markoutFilePath, serialNumber, indexTableFilePath), date, loggerFactory);
        }

        if (chduStorageModel == StorageModel.ChduLite)
        {
            return new CompositeStorage(new ChduLiteFileConfig(markoutFilePath, serialNumber, indexTableFilePath), date, loggerFactory);
        }

        // Only the two image-backed models are handled here. Any other device model reaching this
        // point is rejected.
        throw new NotSupportedException(Strings.ErrorUnableToCreateChdu);
    }

    internal static IRecordRepository CreateSwissBitRepository(StorageModel storageModel, string? location, string? indexTableFilePath, string? imageSerialNumber,
        ClockSource clockSource, ILoggerFactory loggerFactory, ILogger logger)
    {
        var appDataDirectoryPath = GarleLiaPath.ResolvePath(indexTableFilePath);

        IImageStorage protocol;

        if (storageModel == StorageModel.SwissBit)
        {
            protocol = DriveCache.GetFactory();
        }
        else if (storageModel == StorageModel.SwissBitImage)
        {
            // A missing or non-numeric serial number becomes 0. For example, "abc" produces an
            // image named with the prefix followed by 0.
            if (imageSerialNumber is null || !uint.TryParse(imageSerialNumber, out var serialNumber))
                serialNumber = 0;

            string imageFileName;

            // Only a rooted location is honoured. A relative, empty or whitespace location puts
            // the image in the application data directory.
            if (!string.IsNullOrWhiteSpace(location) && Path.IsPathRooted(location))
            {
                // A location is used as a directory if it already exists or ends with either
                // separator character. In that case the image file name is generated inside it.
                // Any other rooted location is used as the exact image file path.
                if (Directory.Exists(location) || location.EndsWith(Path.DirectorySeparatorChar) || location.EndsWith(Path.AltDirectorySeparatorChar))
                    imageFileName = Path.Combine(location, $"{Strings.SwissBitFilePrefix}{serialNumber}{Strings.MemoryImageExtension}");
                else
                    imageFileName = location;
            }
            else
                imageFileName = Path.Combine(GarleLiaPath.AppDataDirectoryPath, $"{Strings.SwissBitFilePrefix}{serialNumber}{Strings.MemoryImageExtension}");

            // The parent directory is created if missing. This call does nothing when the
            // directory already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(imageFileName)!);

            // The image is opened for exclusive read and write, and created if missing. A second
            // process or instance cannot open the same image while this stream is held.
            var imageFileStream = new FileStream(imageFileName, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None);

            logger.LogDebug(Strings.LogDebugCreatingImageStorage, imageFileName);

            protocol = new VolumeMountProvider(serialNumber, imageFileStream, true);
        }
        else
            throw new ArgumentException(string.Format(Strings.ErrorUnableToCreateImageDueToUnrecognizedStorageModelSpecified, Strings.ProductName, Strings.BrandName, storageModel.Name), Strings.ParameterNameStorageModel);

        return new App.Printing2.StorageDevice(protocol, clockSource, loggerFactory, location, appDataDirectoryPath);
    }

    internal static IRecordRepository CreateChduSerialRepository(StorageModel storageModel, string? chduSerialPortName, string? indexTableFilePath,
        int chduPrinterBaudRate, int chduResponseTimeoutMilliseconds, IDateTimeProvider date,
        ClockSource clockSource, ILogger logger, ILoggerFactory loggerFactory)
    {
        var appDataDirectoryPath = GarleLiaPath.ResolvePath(indexTableFilePath);
        // The configured value is in milliseconds; for example, 1500 becomes a 1.5 second response
        // timeout.
        var chduResponseTimeout = TimeSpan.FromMilliseconds(chduResponseTimeoutMilliseconds);

        logger.LogDebug(Strings.LogDebugCreatingDeviceStorage, appDataDirectoryPath, chduSerialPortName, chduResponseTimeout, chduPrinterBaudRate, storageModel);

        IRecordRepository? result = null;

        // Only the two serial device models are handled here. Any other model leaves the result
        // null and ends in the exception below.
        if (storageModel == StorageModel.ChduSk)
        {
            result = new SerialRecordRepository(new ChduSkSerialConfig(appDataDirectoryPath, chduSerialPortName, chduResponseTimeout, chduPrinterBaudRate), clockSource, date, loggerFactory);
        }
        else if (storageModel == StorageModel.ChduLite)
        {
            result = new PrinterRepositoryHost(new ChduLiteSerialConfig(appDataDirectoryPath, chduSerialPortName, chduResponseTimeout, chduPrinterBaudRate), clockSource, date, loggerFactory);
        }

        if (result is null)
            throw new NotImplementedException(Strings.NotImplementedYet);

        return result;
    }

    internal static Certificate CreateTestCertificate()
    {
        var certificate = Strings.DefaultCertificate;

        // The certificate text is written into a memory stream because the certificate is loaded
        // from a stream.
        using var stream = new MemoryStream();

        using var writer = new StreamWriter(stream);

        writer.Write(certificate);
        // The writer buffers its output. Without the flush the stream could be empty or truncated
        // when it is read.
        writer.Flush();

        // The stream is rewound so that reading starts at the first character written.
        stream.Position = 0;

        using var certificatePassword = new SecureString();

        // The password is built one character at a time from the testing ORP string. The same
        // string also serves as the branch ORP in CreateIdentity.
        Array.ForEach(Strings.ChduOnlineDevicesTestingORP.ToCharArray(), certificatePassword.AppendChar);

        return WellaLio.Factories.CertificateHelper.Create(stream, certificatePassword);
    }

    internal static Identity CreateIdentity()
    {
        var identityDeliveryAddress = new IdentityDeliveryAddress(Strings.SalesPointAddress);

        var identityPhysicalAddress = new IdentityPhysicalAddress(Strings.CorporateBodyAddressStreetName, Strings.CorporateBodyAddressStreetNumber, Strings.CorporateBodyAddressMunicipality, Strings.CorporateBodyAddressZipCode, Strings.CorporateBodyAddressDesignation, identityDeliveryAddress);

        // The branch uses the testing ORP. Identity lookups by ORP in the in-memory store
        // therefore match that value.
        var identityBranch = new IdentityOrganizationUnit((ORPCode)Strings.ChduOnlineDevicesTestingORP, CashRegisterType.Standard, false, (IdentityOrganizationUnitName)Strings.CorporateBodyName, identityPhysicalAddress);

        return new Identity(new IdentityInfo((DistinguishedNameParts)Strings.TestingDIC, (CorporateBodyFullName)Strings.CorporateBodyFullName, identityBranch, identityPhysicalAddress) { ICO = (ICO)Strings.ICO, VatRegistration = (ICDPH)Strings.ICDPH });
    }
    #endregion

    #region Sub Classes
    /// <summary>
    /// Represents internal record repository connection implementation
    /// </summary>
    internal class RepositoryConnection : IConnectionMonitor
    {
        #region Internal Data Members
        private RecordRepositoryConnectionState state;
        private Exception? lastError;
        #endregion

        #region IConnectionMonitor Members
        /// <summary>
        /// Gets current connection state
        /// </summary>
        public RecordRepositoryConnectionState State
        {
            get => state;
            internal set => state = value;
        }

        /// <summary>
        /// Gets last error
        /// </summary>
        public Exception? LastError
        {
            get => lastError;
            internal set => lastError = value;
        }

        public event EventHandler<RecordRepositoryConnectionStateChange>? StateChanged;

        public event EventHandler<ErrorEventArgs>? Error;
        #endregion

        #region Internal Interface
        /// <summary>
        /// Notify about connection change
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="change">Connection state change</param>
        public void RaiseConnectionStateChanged(object? sender, RecordRepositoryConnectionStateChange change)
        {
            StateChanged?.Invoke(sender, change);
        }

        /// <summary>
        /// Notify about error
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Error information</param>
        public void RaiseError(object? sender, ErrorEventArgs e)
        {
            Error?.Invoke(this, e);
        }

        /// <summary>
        /// This is called only after a backend has been released. It leaves the object reporting
        /// Disconnected with no error until a new backend's state is copied in.
        /// </summary>
        public void Reset()
        {
            State = RecordRepositoryConnectionState.Disconnected;
            LastError = null;
        }
        #endregion
    }
    #endregion
}
