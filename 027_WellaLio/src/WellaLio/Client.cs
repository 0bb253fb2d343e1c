using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using App.Device;
using App.Serialization;
using App.ValidationRules;
using CashRegisterCache;
using CommunityToolkit.Diagnostics;
using Conversions;
using Cryptography.Mac.Operations;
using DeviceDiscovery;
using LicenseVerification;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using WellaLio.Core.Services;
using WellaLio.Validation;
using WellaLio.Core.Validation;
using ReceiptMapping;
using Storage;
using Utilities;
using VatRates;
using GarleLia.Results;
using WellaLio.Core.Data;
using WellaLio.Core.Printing;
using IRecordRepository = App.ValidationRules.IRecordRepository;

namespace WellaLio;

/// <summary>
/// Defines a client for interacting with the garleLia API. Use this class to access API methods.
/// </summary>
public sealed partial class Client : IDisposable {
    private static int encodingRegistered;
    private readonly LazyServices serviceContainer;
    private readonly ClientConfiguration configuration;
    private readonly RegisterTokenQueue registerTokens;
    private readonly CancellationTokenSource cancellationSource;
    private readonly FailedRegisterQueue failedResultStore;
    private readonly StorageModel? storageModel;
    private readonly string? storageLocation;
    private readonly ILoggerFactory loggerFactory;
    private ConnectionState queueItemsPrimary;
    private ConnectionState queueItemsSecondary;
    private volatile ORPCode? cashRegisterCode;
    private EventHandler? disposed;
    private readonly ILogger<Client> logger;
    private readonly IFiscalClient garleLiaClientService;
    private readonly StorageDeviceManager storageDeviceManager;
    private readonly ClockSource licenseVerifier;
    private readonly IRecordRepository recordRepository;
    private readonly ReceiptServiceBase receiptNumberGenerator;
    private readonly ProductInfoProvider productInfoRepository;
    private readonly ICertificateManager certificateManager;
    private readonly IIdentityManager identityManager;
    private readonly ISubjectProvider subjectProvider;
    private readonly DocumentUploader documentStore;
    private readonly PrinterProvider printerService;
    private readonly IInternetConnectivityMonitor connectivityMonitor;
    private readonly IQrPaymentService qrPaymentService;
    private readonly IDateTimeProvider dateTimeProvider;
    private readonly IVatRateSchedule vatCalculator;
    private readonly QueueProcessorService queueProcessor;
    private readonly IReadOnlyObservableQueue<IRegisterToken> queue;
    private readonly IRegisterTokenQueueProcessorMonitor queueMonitor;
    private readonly bool isTerminated;
    private bool isDisposed;

    /// <summary>
    /// The event raised when the client is disposed.
    /// </summary>
    public event EventHandler? Disposed {
        // The add and remove accessors update the handler list without a lock. Each pass reads the
        // current delegate and builds a new combined one. CompareExchange then stores it only if
        // no other thread changed the field in between; otherwise the loop retries with the value
        // that won. Delegates are immutable, so a lost race never leaves a half-updated list.
        add {
            EventHandler? original, comparand;

            original = disposed;
            do {
                comparand = original;
                Delegate target = Delegate.Combine(comparand, value);
                original = Interlocked.CompareExchange(ref disposed, (EventHandler?) target, comparand);
            } while (!ReferenceEquals(original, comparand));
        }
        // Same compare-and-swap retry as in add, so a concurrent add and remove cannot overwrite
        // each other's result.
        remove {
            EventHandler? original, value1;

            original = disposed;
            do {
                value1 = original;
                Delegate target = Delegate.Remove(value1, value);
                original = Interlocked.CompareExchange(ref disposed, (EventHandler?) target, value1);
            } while (!ReferenceEquals(original, value1));
        }
    }

    /// <summary>
    /// Creates a new instance of the <see cref="Client"/>.
    /// </summary>
    public Client()
        : this(NullLoggerFactory.Instance) {
        // intentionally left blank
    }

    /// <summary>
    /// Creates a new instance of the <see cref="Client"/>.
    /// </summary>
    /// <param name="loggerFactory">Logger factory instance.</param>
    public Client(ILoggerFactory loggerFactory)
        : this(new ClientConfiguration(), loggerFactory) {
        // intentionally left blank
    }

    /// <summary>
    /// Creates a new instance of the <see cref="Client"/>.
    /// </summary>
    /// <param name="configuration">The configuration.</param>
    public Client(ClientConfiguration configuration)
        : this(configuration, NullLoggerFactory.Instance) {
        // intentionally left blank
    }

    /// <summary>
    /// Creates a new instance of the <see cref="Client"/>.
    /// </summary>
    /// <param name="configuration">The configuration.</param>
    /// <param name="loggerFactory">Logger factory instance.</param>
    /// <exception cref="ArgumentNullException"><paramref name="configuration"/> is null.</exception>
    public Client(ClientConfiguration configuration, ILoggerFactory loggerFactory)
        : this(null, true, configuration, loggerFactory) {
        // intentionally left blank
    }

    /// <summary>
    /// Takes a ready service container and passes disposeServices as false. The public constructors
    /// always reach the private one with null services and true.
    /// </summary>
    internal Client(LazyServices services, ClientConfiguration configuration, ILoggerFactory loggerFactory)
        : this(services, false, configuration, loggerFactory) {
        // intentionally left blank
    }
    
    /// <summary>
    /// A single async lock shared by receipt and location registration and by most lookups, so
    /// reads never interleave with a registration in progress. It is held across awaits, which a
    /// plain lock statement cannot be.
    /// </summary>
    private readonly SyncLock queueWatcher = new();
    private readonly SyncLock connectionWatcher = new();

    /// <summary>
    /// The order of steps matters here. Arguments are checked first, then culture and code pages
    /// are set before any service is built. The fields that the convenience properties read are
    /// assigned before those properties are used, and event handlers are attached only at the end.
    /// </summary>
    private Client(LazyServices? services, bool disposeServices, ClientConfiguration configuration, ILoggerFactory loggerFactory) {
        Guard.IsNotNull(configuration);
        Guard.IsNotNull(loggerFactory);

        // This changes process-wide culture defaults, not just this instance. A second client
        // built with another culture replaces them for every thread created afterwards.
        ApplyCulture(configuration.CultureInfo);

        RegisterCodePages();

        // The client keeps its own deep copy, so the caller can change or reuse its configuration
        // object without affecting this client. The remaining reads in this constructor still use
        // the caller's instance.
        this.configuration = configuration.DeepClone();
        this.loggerFactory = loggerFactory;

        ILogger<Client> logger = loggerFactory.CreateLogger<Client>();

        // The parameter is overwritten, so from here on services is never null even when the
        // public constructors passed null.
        serviceContainer = services = BuildServices(services, disposeServices, configuration, logger, loggerFactory);

        logger.LogDebug("Platform info: originalProcessArchitecture={originalProcessArchitecture}, originalOsArchitecture={originalOsArchitecture}, originalOsDescription={originalOsDescription}, originalFrameworkDescription={originalFrameworkDescription}",
            RuntimeInformation.ProcessArchitecture, RuntimeInformation.OSArchitecture, RuntimeInformation.OSDescription, RuntimeInformation.FrameworkDescription);

        storageModel = configuration.Storage.StorageModel;
        storageLocation = configuration.Storage.Location;

        cancellationSource = new CancellationTokenSource();
        failedResultStore = new FailedRegisterQueue();

        // Every token in the queue goes through MatchesCurrentCashRegister as its handler.
        registerTokens = new RegisterTokenQueue(new PriorityEvaluator<RegisterToken>(MatchesCurrentCashRegister));
        // Callers only ever see this read-only wrapper, so they cannot enqueue or dequeue
        // directly.
        queue = new ReadOnlyRegisterQueue(registerTokens);

        this.logger = logger;
        garleLiaClientService = services.GarleLiaClient.Instance;
        // This cast to the concrete type throws InvalidCastException if the container supplies any
        // other implementation.
        storageDeviceManager = (StorageDeviceManager) services.StorageDeviceManager;
        licenseVerifier = services.LicenseVerificationService.Instance;
        recordRepository = services.RecordRpository.Instance;
        receiptNumberGenerator = services.ReceiptNumberProvider.Instance;
        productInfoRepository = services.ProductInfoProvider.Instance;
        certificateManager = services.CertificateManager.Instance;
        identityManager = services.IdentityManager.Instance;
        subjectProvider = services.SubjectProvider.Instance;
        documentStore = services.DocumentStorage.Instance;
        printerService = services.PrinterProvider.Instance;
        connectivityMonitor = services.InternetConnectivityMonitor.Instance;
        qrPaymentService = services.QrPaymentService.Instance;
        dateTimeProvider = services.DateTimeProvider.Instance;
        vatCalculator = services.VatService.Instance;
        // ConnectivityMonitor is a property over the connectivityMonitor field. It must therefore
        // be assigned above before the processor is created, or the processor would receive null.
        RegisterQueueProcessor queueProcessor = CreateQueueProcessor(registerTokens, configuration.QueueProcessor, ConnectivityMonitor, loggerFactory.CreateLogger<RegisterQueueProcessor>());
        // The same processor object serves as both the internal processor and the public monitor.
        this.queueProcessor = queueProcessor;
        queueMonitor = queueProcessor;
        // Repository reads recordRepository, which is assigned above. Subscribing last ensures
        // that no handler can run against a partly initialised client.
        Repository.Connection.StateChanged += OnRepositoryConnectionStateChanged;

        QueueProcessor.CurrentItemChanged += OnCurrentItemChanged;
        QueueProcessor.StateChanged += OnQueueStateChanged;
        QueueProcessor.Error += OnQueueError;
        Queue.QueueChanged += OnQueueChanged;
    }

    /// <summary>
    /// Both the current thread and the defaults for threads created later are set. Work started on
    /// new threads then formats and parses with the configured culture.
    /// </summary>
    private static void ApplyCulture(CultureInfo cultureInfo) {
        CultureInfo.CurrentCulture = cultureInfo;
        CultureInfo.CurrentUICulture = cultureInfo;
        CultureInfo.DefaultThreadCurrentCulture = cultureInfo;
        CultureInfo.DefaultThreadCurrentUICulture = cultureInfo;
    }

    /// <summary>
    /// The sender is assumed to be the observable queue itself; any other sender makes the cast
    /// throw. Only enqueue and dequeue get their own entry, while the resulting size is logged for
    /// every action.
    /// </summary>
    private void OnQueueChanged(object? sender, NotifyQueueChangedEventArgs e) {
        var observableQueue = (IReadOnlyObservableQueue<IRegisterToken>) sender!;

        switch (e.Action) {
        case NotifyQueueChangedAction.Enqueue:
            Logger.LogInformation("Enqueued {Count} items", e.Items.Count);
            break;
        case NotifyQueueChangedAction.Dequeue:
            Logger.LogInformation("Dequeued {Count} items", e.Items.Count);
            break;
        }

        Logger.LogInformation("Current queue size {QueueSize}", observableQueue.Count);
    }

    private ILogger<Client> Logger => logger;
    private IFiscalClient GarleLiaClient => garleLiaClientService;
    internal StorageDeviceManager StorageDeviceManager => storageDeviceManager;
    private ClockSource LicenseVerificationService => licenseVerifier;
    private IRecordRepository Repository => recordRepository;
    private ReceiptServiceBase ReceiptNumberProvider => receiptNumberGenerator;
    private ProductInfoProvider ProductInfoProvider => productInfoRepository;

    /// <summary>
    /// Certificate manager instance for encoding receipt data.
    /// </summary>
    public ICertificateManager CertificateManager => certificateManager;

    /// <summary>
    /// Identity/credentials manager to store authorization data.
    /// </summary>
    public IIdentityManager IdentityManager => identityManager;

    /// <summary>
    /// Subject/object provider instance to provide subject (vendor) data.
    /// </summary>
    public ISubjectProvider SubjectProvider => subjectProvider;

    private DocumentUploader DocumentStorage => documentStore;
    private PrinterProvider PrinterProvider => printerService;

    /// <summary>
    /// Internet connectivity monitor instance.
    /// </summary>
    public IInternetConnectivityMonitor ConnectivityMonitor => connectivityMonitor;

    /// <summary>
    /// QR payment service instance.
    /// </summary>
    public IQrPaymentService QrPaymentService => qrPaymentService;

    /// <summary>
    /// Date/Time provider instance.
    /// </summary>
    public IDateTimeProvider DateTimeProvider => dateTimeProvider;
    private IVatRateSchedule VatService => vatCalculator;

    internal QueueProcessorService QueueProcessor => queueProcessor;

    /// <summary>
    /// Gets the queue of currently registered items. The queue is read-only and cannot be modified directly.
    /// </summary>
    public IReadOnlyObservableQueue<IRegisterToken> Queue => queue;

    /// <summary>
    /// Gets the processing queue monitor.
    /// </summary>
    public IRegisterTokenQueueProcessorMonitor QueueMonitor => queueMonitor;

    /// <summary>
    /// A flag indicating if the instance is terminated.
    /// </summary>
    public bool IsTerminated => isTerminated;

    /// <summary>
    /// Verifies the host machine license. The result is cached until next machine restart or when forced by the <paramref name="force"/> argument.
    /// </summary>
    /// <param name="force">If true forces the license validation even if the cached value from previous attempt is available. Otherwise uses the cached value (if available). Default is false.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The license verification result.</returns>
    public async Task<LicenseVerificationResult> VerifyLicenseAsync(bool force = false, CancellationToken cancellationToken = default) {
        Logger.LogDebug("Client license verification: Fetching cached/storage device result");

        // Without force the verification service may return its cached result.
        return await VerifyLicense(cancellationToken, force);
    }
    
    /// <summary>
    /// Gets the product info.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns></returns>
    public Task<GarleLiaProductInfo> GetProductInfoAsync(CancellationToken cancellationToken) {
        return ProductInfoProvider.GetProductInfoAsync(cancellationToken);
    }

    /// <summary>
    /// Initializes the client.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>A task reference.</returns>
    public async Task InitializeAsync(CancellationToken cancellationToken) {
        // The constructor only builds the queue processor. Starting it is left to this awaitable,
        // cancellable call.
        await Task.Run(QueueProcessor.ProcessQueue, cancellationToken);
    }

    /// <summary>
    /// Registers a cash register receipt with optional printing.
    /// </summary>
    /// <param name="request">The request containing receipt registration data.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The receipt registering result.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="request"/> is null.</exception>
    public Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterCashRegisterReceiptRequest request, CancellationToken cancellationToken) {
        // The cast to the base request type is what selects the general overload. Without it this
        // call would bind to this same method and recurse forever. The same applies to every typed
        // overload below.
        return RegisterReceiptAsync((RegisterReceiptRequest) request, cancellationToken);
    }
    
    /// <summary>
    /// Registers a cash register receipt with optional printing.
    /// </summary>
    /// <param name="request">The request containing receipt registration data.</param>
    /// <param name="printContext">The print context containing information required to print a cash register receipt, eg. printer name.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The receipt registering result.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="request"/> is null.</exception>
    public Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterCashRegisterReceiptRequest request, RegisterReceiptPrintContext printContext, CancellationToken cancellationToken) {
        return RegisterReceiptAsync((RegisterReceiptRequest) request, printContext, cancellationToken);
    }

    /// <summary>
    /// Registers a paragon receipt with optional printing.
    /// </summary>
    /// <param name="request">The request containing receipt registration data.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The receipt registering result.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="request"/> is null.</exception>
    public Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterParagonReceiptRequest request, CancellationToken cancellationToken) {
        return RegisterReceiptAsync((RegisterReceiptRequest) request, cancellationToken);
    }

    /// <summary>
    /// Registers a paragon receipt with optional printing.
    /// </summary>
    /// <param name="request">The request containing receipt registration data.</param>
    /// <param name="printContext">The print context containing information required to print a paragon receipt, eg. printer name.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The receipt registering result.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="request"/> is null.</exception>
    public Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterParagonReceiptRequest request, RegisterReceiptPrintContext printContext, CancellationToken cancellationToken) {
        return RegisterReceiptAsync((RegisterReceiptRequest) request, printContext, cancellationToken);
    }

    /// <summary>
    /// Registers an invoice receipt with optional printing.
    /// </summary>
    /// <param name="request">The request containing receipt registration data.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The receipt registering result.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="request"/> is null.</exception>
    public Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterInvoiceReceiptRequest request, CancellationToken cancellationToken) {
        return RegisterReceiptAsync((RegisterReceiptRequest) request, cancellationToken);
    }

    /// <summary>
    /// Registers an invoice receipt with a specific printer.
    /// </summary>
    /// <param name="request">The request containing receipt registration data.</param>
    /// <param name="printContext">The print context containing information required to print an invoice receipt, eg. printer name.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The receipt registering result.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="request"/> is null.</exception>
    public Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterInvoiceReceiptRequest request, RegisterReceiptPrintContext printContext, CancellationToken cancellationToken) {
        return RegisterReceiptAsync((RegisterReceiptRequest) request, printContext, cancellationToken);
    }

    /// <summary>
    /// Registers an invoice receipt with optional printing.
    /// </summary>
    /// <param name="request">The request containing receipt registration data.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The receipt registering result.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="request"/> is null.</exception>
    public Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterInvoiceParagonReceiptRequest request, CancellationToken cancellationToken) {
        return RegisterReceiptAsync((RegisterReceiptRequest) request, cancellationToken);
    }

    /// <summary>
    /// Registers an invoice receipt with specific printer.
    /// </summary>
    /// <param name="request">The request containing receipt registration data.</param>
    /// <param name="printContext">The print context containing information required to print an invoice paragon receipt, eg. printer name.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The receipt registering result.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="request"/> is null.</exception>
    public Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterInvoiceParagonReceiptRequest request, RegisterReceiptPrintContext printContext, CancellationToken cancellationToken) {
        return RegisterReceiptAsync((RegisterReceiptRequest) request, printContext, cancellationToken);
    }

    /// <summary>
    /// Registers an invalid receipt with optional printing.
    /// </summary>
    /// <param name="request">The request containing receipt registration data.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The receipt registering result.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="request"/> is null.</exception>
    [Obsolete("Invalid receipt registration is not allowed in current version and will throw ArgumentException. This method will be removed in future versions.")]
    public Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterInvalidReceiptRequest request, CancellationToken cancellationToken) {
        // The request is forwarded like any other. Whether it is accepted is decided by the
        // validation and repository in the general overload.
        return RegisterReceiptAsync((RegisterReceiptRequest) request, cancellationToken);
    }
    
    /// <summary>
    /// Registers an invalid receipt with specific printer.
    /// </summary>
    /// <param name="request">The request containing receipt registration data.</param>
    /// <param name="printContext">The print context containing information required to print an invalid receipt, eg. printer name.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The receipt registering result.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="request"/> is null.</exception>
    [Obsolete("Invalid receipt registration is not allowed in current version and will throw ArgumentException. This method will be removed in future versions.")]
    public Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterInvalidReceiptRequest request, RegisterReceiptPrintContext printContext, CancellationToken cancellationToken) {
        return RegisterReceiptAsync((RegisterReceiptRequest) request, printContext, cancellationToken);
    }
    
    /// <summary>
    /// Registers a deposit receipt with optional printing.
    /// </summary>
    /// <param name="request">The request containing receipt registration data.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The receipt registering result.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="request"/> is null.</exception>
    [Obsolete("Deposit receipt registration is not allowed in current version and will throw ArgumentException. This method will be removed in future versions.")]
    public Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterDepositReceiptRequest request, CancellationToken cancellationToken) {
        return RegisterReceiptAsync((RegisterReceiptRequest) request, cancellationToken);
    }

    /// <summary>
    /// Registers a deposit receipt with specific printer.
    /// </summary>
    /// <param name="request">The request containing receipt registration data.</param>
    /// <param name="printContext">The print context containing information required to print a deposit receipt, eg. printer name.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The receipt registering result.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="request"/> is null.</exception>
    [Obsolete("Deposit receipt registration is not allowed in current version and will throw ArgumentException. This method will be removed in future versions.")]
    public Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterDepositReceiptRequest request, RegisterReceiptPrintContext printContext, CancellationToken cancellationToken) {
        return RegisterReceiptAsync((RegisterReceiptRequest) request, printContext, cancellationToken);
    }

    /// <summary>
    /// Registers a withdrawal receipt with optional printing.
    /// </summary>
    /// <param name="request">The request containing receipt registration data.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The receipt registering result.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="request"/> is null.</exception>
    [Obsolete("Withdrawal receipt registration is not allowed in current version and will throw ArgumentException. This method will be removed in future versions.")]
    public Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterWithdrawReceiptRequest request, CancellationToken cancellationToken) {
        return RegisterReceiptAsync((RegisterReceiptRequest) request, cancellationToken);
    }

    /// <summary>
    /// Registers a withdrawal receipt with specific printer.
    /// </summary>
    /// <param name="request">The request containing receipt registration data.</param>
    /// <param name="printContext">The print context containing information required to print a withdrawal receipt, eg. printer name.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The receipt registering result.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="request"/> is null.</exception>
    [Obsolete("Withdrawal receipt registration is not allowed in current version and will throw ArgumentException. This method will be removed in future versions.")]
    public Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterWithdrawReceiptRequest request, RegisterReceiptPrintContext printContext, CancellationToken cancellationToken) {
        return RegisterReceiptAsync((RegisterReceiptRequest) request, printContext, cancellationToken);
    }

    /// <summary>
    /// Registers a receipt with the default support for printing.
    /// </summary>
    /// <param name="request">The request containing receipt registration data.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The receipt registering result.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="request"/> is null.</exception>
    public Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterReceiptRequest request, CancellationToken cancellationToken) {
        // The default context uses the printer provider's default printer name and no printing
        // options. The printer model is filled in later by the general overload.
        var printContext = new RegisterReceiptPrintContext(PrinterProvider.DefaultPrinterName, (PrintingOptions?) null);
        return RegisterReceiptAsync(request, printContext, cancellationToken);
    }
    
    /// <summary>
    /// Registers a receipt with optional printing.
    /// </summary>
    /// <param name="request">The request containing receipt registration data.</param>
    /// <param name="printContext">The print context containing information required to print a specific type of receipt, eg. printer name.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The receipt registering result.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="request"/> is null.</exception>
    public async Task<RegisterReceiptResult> RegisterReceiptAsync(RegisterReceiptRequest request, RegisterReceiptPrintContext printContext, CancellationToken cancellationToken) {
        async Task<RegisterReceiptResult?> Register() {
            async Task<RegisterReceiptResult> ValidateRegisterAndConfirm(RegisterReceiptRequest request, RegisterReceiptPrintContext printContext, CancellationToken cancellationToken) {
                // Validation uses network time rather than the machine clock. It is read inside
                // the lock, so the timestamp reflects when the registration actually proceeds and
                // not when the caller started waiting.
                DateTimeOffset now = await DateTimeProvider.GetNowAsync(cancellationToken);

                // Validation runs before the repository write, so a rejected request is never
                // stored or queued.
                ValidateReceipt(request, now);

                var registerResult = await RegisterReceiptCoreAsync(request, printContext, now, cancellationToken);

                return registerResult;
            }
            
            Guard.IsNotNull(request);
            Guard.IsNotNull(printContext);
            
            // The wait for the lock can be cancelled. If cancellation happens while waiting,
            // nothing has been validated or written yet.
            using (await queueWatcher.AcquireAsync(cancellationToken)) {

                var registerResult = await ValidateRegisterAndConfirm(request, printContext, cancellationToken);

                return registerResult;
            }
        }

        if (printContext == null)
            throw new ArgumentNullException(nameof(printContext));

        // The storage is initialized (once) before the registration lock is taken, as for a location.
        await Task.Run(ShutdownInternalAsync, cancellationSource.Token).WaitAsync(cancellationToken).ConfigureAwait(false);

        return (await Register())!;
    }

    /// <summary>
    /// A failing validation throws with the full validation result and the request attached, so
    /// callers can inspect every error.
    /// </summary>
    private void ValidateReceipt(RegisterReceiptRequest request, DateTimeOffset now) {
        var validator = new RegisterReceiptValidator(request, now, VatService);

        ValidationResult result = validator.Validate(request);

        if (result.HasErrors)
            throw new ValidationException(Resources.ResourceStrings.RegisterReceiptRequestValidationFailed, result, request);
    }

#if CLIENT_SECOND_COPY // RegisterLocationAsync is built once, from its fuller copy in Client.7.cs.
    /// <summary>
    /// Registers a location of the cash register.
    /// </summary>
    /// <param name="request">The request containing the location registration data.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The register result.</returns>
    public async Task<RegisterLocationResult> RegisterLocationAsync(RegisterLocationRequest request, CancellationToken cancellationToken) {
        
        // The lookup waits on the same lock as registration, so it never observes a registration
        // half written.
        using (await queueWatcher.AcquireAsync(cancellationToken))
            return await Repository.RegisterLocationAsync(request, cancellationToken);
    }
#endif

    /// <summary>
    /// Gets the latest known locations.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The latest location registration results.</returns>
    public async Task<IReadOnlyList<RegisterLocationResult>> GetLatestLocationsAsync(CancellationToken cancellationToken) {
        
        using (await queueWatcher.AcquireAsync(cancellationToken))
            return await GetLocationRegistrationsAsync(cancellationToken);
    }

    /// <summary>
    /// Finds the latest known location of the cash register.
    /// </summary>
    /// <param name="cashRegisterCode">The cash register code.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The registration result or null if not found.</returns>
    public async Task<RegisterLocationResult?> FindLatestLocationAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken) {
        
        using (await queueWatcher.AcquireAsync(cancellationToken))
            return await Repository.GetLocationRegistrationAsync(cashRegisterCode, cancellationToken) is { } exchange ? RegisterLocationResult.Create(exchange) : null;
    }

#if CLIENT_SECOND_COPY // FindReceiptAsync is built once, from its fuller copy in Client.4.cs.
    /// <summary>
    /// Searches the receipt for up to single receipt in the repository corresponding to the specific criteria.
    /// </summary>
    /// <param name="filter">The filter that specifies the search criteria.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The registration result or null if not found.</returns>
    public async Task<RegisterReceiptResult?> FindReceiptAsync(SingleReceiptRegistrationFilter filter, CancellationToken cancellationToken) {
        
        using (await queueWatcher.AcquireAsync(cancellationToken))
            return await Repository.FindReceiptAsync(filter, cancellationToken);
    }
#endif

    /// <summary>
    /// Finds the registration for up to single one registration in the repository or null if no registration is found.
    /// </summary>
    /// <param name="cashRegisterCode">The cash register code.</param>
    /// <param name="id">The registration id.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The registration result or null if not found.</returns>
    public async Task<RegisterResult?> FindRegistrationByIdAsync(ORPCode cashRegisterCode, Guid id, CancellationToken cancellationToken) {
        
        using (await queueWatcher.AcquireAsync(cancellationToken))
            return await FindRegistrationAsync(cashRegisterCode, id, cancellationToken);
    }

    /// <summary>
    /// Finds the registration for up to single one registration in the repository or null if no registration is found.
    /// </summary>
    /// <param name="cashRegisterCode">The cash register code.</param>
    /// <param name="externalId">The registration external (source) id.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The registration result or null if not found.</returns>
    public async Task<RegisterResult?> FindRegistrationByExternalIdAsync(ORPCode cashRegisterCode, Identifier externalId, CancellationToken cancellationToken) {
        
        using (await queueWatcher.AcquireAsync(cancellationToken))
            return await FindRegistrationAsync(cashRegisterCode, externalId, cancellationToken);
    }

    /// <summary>
    /// Finds the registrations from the repository with pagination and sorting options defined by the <paramref name="query"/>.
    /// </summary>
    /// <param name="query">The query set with optional search, paging and (order) options.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The query result.</returns>
    public async Task<QueryResult<RegisterResult>> FindRegistrationsAsync(RegistrationQuery query, CancellationToken cancellationToken) {
        
        using (await queueWatcher.AcquireAsync(cancellationToken))
            return await QueryAsync(query, cancellationToken);
    }

    /// <summary>
    /// Counts the registrations from the repository meeting the <see cref="RegistrationQuery"/>, paging and sorting options are ignored.
    /// </summary>
    /// <param name="query">The query set with optional search, paging and (order) options.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The count result.</returns>
    public Task<QueryCountResult> CountRegistrationsAsync(RegistrationQuery query, CancellationToken cancellationToken) {
        // Unlike the find methods, counting does not wait on queueWatcher. A count taken during a
        // registration may or may not include it.
        if (query == null)
            throw new ArgumentNullException(nameof(query));

        return Repository.CountRegistrationsAsync(query, cancellationToken);
    }

    /// <summary>
    /// Finds the receipt registrations from the repository with pagination and sorting options defined by the <paramref name="query"/>.
    /// </summary>
    /// <param name="query">The query set with optional search, paging and (order) options.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The query result.</returns>
    public async Task<QueryResult<RegisterReceiptResult>> FindReceiptRegistrationsAsync(ReceiptRegistrationQuery query, CancellationToken cancellationToken) {
        
        using (await queueWatcher.AcquireAsync(cancellationToken))
            return await QueryAsync(query, cancellationToken);
    }

    /// <summary>
    /// Gets the information about the storage.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns></returns>
    public Task<StorageInfo> GetStorageInfoAsync(CancellationToken cancellationToken) {
        // Of the storage methods shown, only this one checks for disposal before calling the
        // repository.
        ThrowIfDisposed();

        return Repository.GetStorageInfoAsync(cancellationToken);
    }

    /// <summary>
    ///  Restores index table from the storage. Index table is used to cache the latest receipt ids on the storage.
    /// </summary>
    /// <param name="progress">The progress provider (instance of <see cref="IProgress{T}"/>). Can be null.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns></returns>
    public Task RestoreIndexTableAsync(IProgress<IIndexTableRestorationStatus>? progress, CancellationToken cancellationToken)
        => RestoreIndexTableAsync(IndexTableRestorationMode.Full, progress, cancellationToken);
    
    /// <summary>
    /// Restores index table from the storage. Index table is used to cache the latest receipt ids on the storage.
    /// </summary>
    /// <param name="mode">The restoration mode.</param>
    /// <param name="progress">The progress provider (instance of <see cref="IProgress{T}"/>). Can be null.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns></returns>
    public Task RestoreIndexTableAsync(IndexTableRestorationMode mode, IProgress<IIndexTableRestorationStatus>? progress, CancellationToken cancellationToken)
        => Repository.RestoreIndexTableAsync(mode, progress, cancellationToken);

    /// <summary>
    /// Returns the object that provides detailed information about the index table status.
    /// </summary>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The index table status, or null.</returns>
    public Task<IIndexTableStatus?> GetIndexTableStatusAsync(CancellationToken cancellationToken) {
        // Neither restoration nor the status query waits on queueWatcher.
        return Repository.GetIndexTableStatusAsync(cancellationToken);
    }
    
    /// <summary>
    /// Streams the underlying storage media. Writes all the underlying data to the provided <see cref="Stream"/> for backup purposes.
    /// </summary>
    /// <param name="stream">The stream to write the storage contents to.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    public Task<IMemoryStreamingStatus> ExportStorageAsync(Stream stream, CancellationToken cancellationToken) {
        return ExportStorageAsync(stream, null, cancellationToken);
    }

    /// <summary>
    /// Streams the underlying storage media. Writes all the underlying data to the provided <see cref="Stream"/> for backup purposes.
    /// </summary>
    /// <param name="stream">The stream to write the storage contents to.</param>
    /// <param name="progress">The progress provider (instance of <see cref="IProgress{T}"/>). Can be null.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    public Task<IMemoryStreamingStatus> ExportStorageAsync(Stream stream, IProgress<IMemoryStreamingStatus>? progress, CancellationToken cancellationToken) {
        // Export requires the repository to also implement IConnectionProvider; otherwise the cast
        // throws InvalidCastException.
        IConnectionProvider recordExport = (IConnectionProvider) Repository;
        return recordExport.UploadMemoryStreamAsync(stream, progress, cancellationToken);
    }

    /// <summary>
    /// Streams the underlying storage media starting at the given offset to the provided <see cref="Stream"/>.
    /// </summary>
    /// <param name="stream">The stream to write the storage contents to.</param>
    /// <param name="offsetBytes">The offset in bytes to start from.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    public Task<IMemoryStreamingStatus> ExportStorageAsync(Stream stream, uint offsetBytes, CancellationToken cancellationToken) {
        return ExportStorageAsync(stream, offsetBytes, null, cancellationToken);
    }

    /// <summary>
    /// Streams the underlying storage media starting at the given offset to the provided <see cref="Stream"/>.
    /// </summary>
    /// <param name="stream">The stream to write the storage contents to.</param>
    /// <param name="offsetBytes">The offset in bytes to start from.</param>
    /// <param name="progress">The progress provider (instance of <see cref="IProgress{T}"/>). Can be null.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    public Task<IMemoryStreamingStatus> ExportStorageAsync(Stream stream, uint offsetBytes, IProgress<IMemoryStreamingStatus>? progress, CancellationToken cancellationToken) {
        // The offset is unsigned, so a negative start cannot be passed. Upper bounds are left to
        // the repository.
        IConnectionProvider recordExport = (IConnectionProvider) Repository;
        return recordExport.UploadMemoryStreamPartAsync(stream, offsetBytes, progress, cancellationToken);
    }

    /// <summary>
    /// Gets the storage enumerator. Useful mainly for debug/testing purposes.
    /// </summary>
    /// <param name="stream">The stream that represents the device buffer in memory.</param>
    /// <returns>The storage enumerator.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="stream"/> is null.</exception>
    public IStorageEnumerator GetStorageEnumerator(Stream stream) {
        // The storage is resolved from the model and location captured from the configuration at
        // construction, not from the current device state.
        StorageClient storage = ResolveStorage(storageModel, storageLocation, StorageDeviceManager);

        return GetStorageEnumerator(stream, storage.StorageModel);
    }

    /// <summary>
    /// Create an storage enumerator instanced for a specified storage model. Useful mainly for debug/testing purposes.
    /// </summary>
    /// <param name="stream">The stream that represents the device buffer in memory.</param>
    /// <param name="storageModel">The storage model for which the enumerator instance will be created.</param>
    /// <returns>The storage enumerator.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="stream"/> is null.</exception>
    /// <exception cref="NotImplementedException">The storage model is not supported by the current version of the library.</exception>
    public IStorageEnumerator GetStorageEnumerator(Stream stream, StorageModel storageModel) => GetStorageEnumerator(stream, storageModel, loggerFactory);

    /// <summary>
    /// Create an storage enumerator instanced for a specified storage model. Useful mainly for debug/testing purposes.
    /// </summary>
    /// <param name="stream">The stream that represents the device buffer in memory.</param>
    /// <param name="storageModel">The storage model for which the enumerator instance will be created.</param>
    /// <param name="loggerFactory">The logger factory.</param>
    /// <returns>The storage enumerator.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="stream"/> is null.</exception>
    /// <exception cref="NotImplementedException">The storage model is not supported by the current version of the library.</exception>
    public static IStorageEnumerator GetStorageEnumerator(Stream stream, StorageModel storageModel, ILoggerFactory loggerFactory) {
        // This method is static, so an enumerator can be created for a stream without a client.
        // The two instance overloads pass the client's own logger factory.
        if (stream == null)
            throw new ArgumentNullException(nameof(stream));

        if (storageModel == StorageModel.ChduLite)
            return StreamRepositoryFactory.Create(stream, loggerFactory);

        if (storageModel == StorageModel.ChduSk)
            return StreamProtocolClient.Create(stream, loggerFactory);

        // SwissBit is the only model whose enumerator takes no logger factory.
        if (storageModel == StorageModel.SwissBit)
            return new BlockRecordEnumerator(stream);

        // Any model not matched above is rejected here, including values added to the enum later.
        throw new NotImplementedException(Resources.ResourceStrings.NotImplemented);
    }

    /// <summary>
    /// Returns the receipt id for the next receipt of the provided <see cref="ORPCode">cash register code</see>.
    /// </summary>
    /// <param name="cashRegisterCode">The cash register code.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns></returns>
    public async Task<ReceiptId> GetNextReceiptIdAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken) {
        // Holding the registration lock means the id cannot be read midway through a registration.
        // Without it the method could return an id that is about to be taken.
        using (await queueWatcher.AcquireAsync(cancellationToken)) {
            var receiptId = await GetReceiptIdAsync(cashRegisterCode, cancellationToken);

            return receiptId;
        }
    }

    /// <summary>
    /// Gets the id of the latest receipt stored in the storage.
    /// </summary>
    /// <param name="cashRegisterCode">The cash register code.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns>The latest receipt id instance, or null.</returns>
    /// <exception cref="ArgumentNullException"><paramref name="cashRegisterCode"/> is null.</exception>
    public Task<ReceiptId?> GetStorageLastReceiptIdAsync(ORPCode cashRegisterCode, CancellationToken cancellationToken) {
        // Unlike GetNextReceiptIdAsync, this read does not wait on queueWatcher.
        if (cashRegisterCode == null)
            throw new ArgumentNullException(nameof(cashRegisterCode));

        return Repository.GetReceiptIdAsync(cashRegisterCode, cancellationToken);
    }

    /// <summary>
    /// Prints a copy of a receipt. Calls <see cref="PrintReceiptCopyAsync(SingleReceiptRegistrationFilter,CancellationToken)"/> with filter initialized to exact match by the receipt id.
    /// </summary>
    /// <param name="cashRegisterCode">The cash register code.</param>
    /// <param name="id">The receipt id.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns></returns>
    public Task<PrintResult> PrintReceiptCopyAsync(ORPCode cashRegisterCode, Guid id, CancellationToken cancellationToken) {
        if (cashRegisterCode is null)
            throw new ArgumentNullException(nameof(cashRegisterCode));

        // The filter matches exactly one receipt by cash register code and internal id.
        var filter = new SingleReceiptRegistrationFilter(cashRegisterCode, id);

        return PrintReceiptCopyAsync(filter, cancellationToken);
    }
    
    /// <summary>
    /// Prints a copy of a receipt. Calls <see cref="PrintReceiptCopyAsync(SingleReceiptRegistrationFilter,CancellationToken)"/> with filter initialized to exact match by the external id.
    /// </summary>
    /// <param name="cashRegisterCode">The cash register code.</param>
    /// <param name="externalId">The external receipt id.</param>
    /// <param name="cancellationToken">The cancellation token.</param>
    /// <returns></returns>
    public Task<PrintResult> PrintReceiptCopyAsync(ORPCode cashRegisterCode, Identifier externalId, CancellationToken cancellationToken) {
        if (cashRegisterCode is null)
            throw new ArgumentNullException(nameof(cashRegisterCode));

        if (externalId is null)
            throw new ArgumentNullException(nameof(externalId));

        // The filter matches exactly one receipt by cash register code and external id. Both
        // values are required, so both are checked above.
        var filter = new SingleReceiptRegistrationFilter(cashRegisterCode, externalId);
        
        return PrintReceiptCopyAsync(filter, cancellationToken);
    }
}
