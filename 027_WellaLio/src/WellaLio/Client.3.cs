/*
 * Builds the services a Client runs on and holds them until disposal. Static factories turn
 * configuration sections, a logger factory and already-built dependencies into concrete services,
 * so a caller must build the connectivity monitor before the network time provider, and the
 * license verifier and time provider before the record repository. CreatePrinterProvider picks the
 * receipt printer path from the POS connection setting and the repository's storage model, then
 * registers that printer with PDF and email printers. LazyServices keeps one OwnedInstance slot
 * per service, fills each slot once through the GetOrAddCertificateManager overloads and releases
 * all slots together. OwnedInstance decides whether releasing a slot also disposes the service
 * inside it.
 */
using App.Device;
using App.Printing;
using App.Printing2;
using App.Serialization;
using App.ValidationRules;
using Assertions;
using BlockStorage;
using CashRegisterCache;
using Commands;
using Conversions;
using Cryptography.Mac.Operations;
using DeviceDiscovery;
using Folders;
using LicenseVerification;
using Microsoft.Extensions.Logging;
using WellaLio.Core;
using WellaLio.Core.Services;
using ReceiptMapping;
using Utilities;
using VatRates;
using GarleLia.Results;
using WellaLio.Configuration;
using WellaLio.Core.Data;
using ConversionsPrinter = Conversions.IPrinter;
using SerializationPrinter = App.Serialization.IPrinter;
using DevicePosPrinter = App.Printing.PosPrinter;
using NetworkPosPrinter = Cryptography.Mac.Operations.PosPrinter;
using IRecordRepository = App.ValidationRules.IRecordRepository;
using ClientOptions = Commands.ClientOptions;
using PrinterName = WellaLio.Core.Printing.PrinterName;

namespace WellaLio;

public sealed partial class Client : IDisposable
{
    /// <summary>
    /// A null storage model, or a release-version model, gets the logging LicenseVerifier. Only a
    /// known non-release model gets a LicenseVerifier that does not log.
    /// </summary>
    private static ClockSource CreateLicenseVerifier(ILoggerFactory loggerFactory, StorageModel? storageModel)
    {
        ClockSource verifier;
        if (storageModel is not null && !StorageSupportChecker.IsReleaseVersion(storageModel))
        {
            verifier = new LicenseVerifier();
        }
        else
        {
            // A null model takes this branch, because the condition above needs a non-null model
            // before it asks about the release version.
            var logger = loggerFactory.CreateLogger<LicenseVerifier>();
            verifier = new LicenseVerifier(logger);
        }
        return verifier;
    }

    internal static InternetConnectivityMonitor CreateConnectivityMonitor(Uri endpoint, InternetConnectivityMonitorConfiguration configuration, ILoggerFactory loggerFactory)
    {
        // Only the endpoint and the two millisecond timeouts reach the monitor; the configuration
        // object itself is not passed on.
        MonitorOptions options = new(endpoint, configuration.RequestTimeoutMilliseconds, configuration.RetryTimeoutMilliseconds);
        var logger = loggerFactory.CreateLogger<InternetConnectivityMonitor>();
        var result = new InternetConnectivityMonitor(options, logger);
        return result;
    }

    internal static NetworkTimeProvider CreateDateTimeProvider(Uri endpoint, DateTimeProviderConfiguration configuration, IInternetConnectivityMonitor connectivityMonitor, ILoggerFactory loggerFactory)
    {
        // ClientOptions here is the Commands type named by the using alias. The endpoint goes to
        // its constructor and four time settings are copied one by one, so a setting that is not
        // copied here has no effect on the provider.
        ClientOptions options = new(endpoint);
        options.ValidateTime = configuration.ValidateTime;
        options.TimeShiftThreshold = configuration.TimeShiftThreshold;
        options.ServerTimeThreshold = configuration.ServerTimeThreshold;
        options.RequestTimeout = configuration.RequestTimeout;
        var logger = loggerFactory.CreateLogger<NetworkTimeProvider>();
        // The provider takes the connectivity monitor, so the monitor has to exist first, for
        // example from CreateConnectivityMonitor.
        NetworkTimeProvider result = new(options, connectivityMonitor, logger);
        return result;
    }

    internal static VatRateAdapter CreateSystemClock()
    {
        // Takes no configuration or logger; each call returns a fresh VatRateAdapter.
        VatRateAdapter adapter = new();
        return adapter;
    }

    internal static IRecordRepository CreateRecordRepository(StorageConfiguration configuration, ClockSource licenseVerification, IDateTimeProvider dateTimeProvider, ILogger logger, ILoggerFactory loggerFactory)
    {
        // The license verifier and time provider passed in must already be built, so they are
        // created before the repository. Both the plain logger and the logger factory are handed
        // on.
        return new LazyRecordRepository(configuration, licenseVerification, dateTimeProvider, logger, loggerFactory);
    }

    internal static ReceiptNumberService CreateRecordProcessor(IRecordRepository recordRepository, ILoggerFactory loggerFactory)
    {
        // A new ReceiptSequenceStore is created on every call, so two processors made here never
        // share a sequence store.
        var result = new ReceiptNumberService(new ReceiptSequenceStore(), recordRepository, loggerFactory);
        return result;
    }

    private static bool IsLocalStorage(StorageModel value)
    {
        // Exactly three models count as local. Every Chdu model and any other value gives false.
        bool isLocal = value == StorageModel.SwissBit || value == StorageModel.SwissBitImage || value == StorageModel.InMemory;
        return isLocal;
    }

    private static void EnsureStorageSupported(StorageModel storageModel)
    {
        // Guards the USB printer path: ChduLite with a USB connection throws NotSupportedException
        // here, while SwissBit passes.
        if (!IsLocalStorage(storageModel))
        {
            var message =
                $"Optimized printing is not supported on {storageModel}. Must be one of: SwissBit, SwissBitImage, InMemory.";
            throw new NotSupportedException(message);
        }
    }

    private static LicenseProvider? CreateNullLicense(ILoggerFactory loggerFactory)
    {
        // The logger factory is not used and the result is null; callers read a null license as
        // printing not being available.
        return null;
    }

    private static LicenseProvider RequireLicense(ILoggerFactory loggerFactory)
    {
        // The throw expression turns a null license into NotSupportedException, so callers get
        // either a non-null LicenseProvider or an exception.
        var result = CreateNullLicense(loggerFactory) ??
                     throw new NotSupportedException("Printing is not supported in current environment.");
        return result;
    }

    private static (PrinterAdapter, ConversionsPrinter) CreatePosPrinter(LicenseProvider license, PrintersConfiguration printers,
        IRecordRepository recordRepository, IDateTimeProvider dateTimeProvider, ILoggerFactory loggerFactory)
    {
        // The same PrintersConfiguration feeds both halves of the pair: PrinterOptions for the
        // ESC/POS stream writer, and its Pos.Drawer section for the drawer printer, which also
        // gets the license, repository and clock.
        PrinterOptions options = PrinterOptions.FromConfiguration(printers);
        DrawerPrinter drawerPrinter = new(license, recordRepository, dateTimeProvider, printers.Pos.Drawer, loggerFactory);
        return (new EscPosStreamWriter(options), drawerPrinter);
    }

    private static PrinterProvider CreatePrinterProvider(ILogger logger, ClientConfiguration configuration, IRecordRepository recordRepository, IDateTimeProvider dateTimeProvider,
        DocumentUploader documentUploader, ILoggerFactory loggerFactory)
    {
        // state carries the logger factory and printer settings used throughout this method; both
        // are set before the first CreatePrinter call.
        var state = new PrinterConfigurationState();
        state.LoggerFactory = loggerFactory;
        state.PrintersSettings = configuration.Printers;
        // Pos stays the default printer unless the InMemory/SwissBit branch switches it to Pdf.
        PrinterName defaultPrinterName = PrinterName.Pos;
        Func<PrintersConfiguration, PrinterAdapter> createPosAdapter;
        ConversionsPrinter posPrinter;
        // Starts as Internal. The image-model and InMemory/SwissBit branches reset it to default,
        // which for this nullable enum is null, while the USB and ChduLite/ChduSk branches keep
        // Internal.
        PosPrinterConnection? posConnection = PosPrinterConnection.Internal;
        StorageModel storageModel = recordRepository.StorageModel;
        PosPrinterConnection? connection = state.PrintersSettings.Pos.Connection;

        // Branch order matters: the USB connection is tested before the storage model, so any
        // model set to USB takes this path and must then pass EnsureStorageSupported. The
        // storage-model branches only see other or missing connections.
        if (connection == PosPrinterConnection.Usb)
        {
            var fixedProvider = new FixedPrinterProvider();
            // The storage check runs before the license is requested, so an unsupported model
            // fails with the storage message rather than the printing one.
            EnsureStorageSupported(storageModel);
            var (posAdapter, drawerPrinter)
                = CreatePosPrinter(RequireLicense(state.LoggerFactory), state.PrintersSettings, recordRepository, dateTimeProvider, state.LoggerFactory);
            // The adapter built above is stored on the fixed provider, and its GetPrinter method
            // group becomes the POS adapter factory.
            fixedProvider.Printer = posAdapter;
            createPosAdapter = fixedProvider.GetPrinter;
            posPrinter = drawerPrinter;
        }
        else if (storageModel == StorageModel.ChduLite || storageModel == StorageModel.ChduSk)
        {
            // ChduLite and ChduSk print over the network. The endpoint comes from the same printer
            // options, and the drawer printer works through the record repository and clock.
            createPosAdapter = new NetworkPrinterProvider { Endpoint = PrinterOptions.FromConfiguration(state.PrintersSettings) }.GetNetworkPrinter;
            posPrinter = new NetworkPosPrinter(recordRepository, dateTimeProvider, state.PrintersSettings.Pos.Drawer);
        }
        else if (storageModel == StorageModel.ChduLiteImage || storageModel == StorageModel.ChduSkImage || storageModel == StorageModel.SwissBitImage)
        {
            // Image models use the shared delegate cache's printer factory and a PrinterBridge,
            // with no connection value. SwissBitImage lands here only when the connection is not
            // USB.
            createPosAdapter = DelegateCache.Shared.CreatePrinter;
            posPrinter = new PrinterBridge();
            posConnection = default;
        }
        else if (storageModel == StorageModel.InMemory || storageModel == StorageModel.SwissBit)
        {
            // InMemory and SwissBit use the fallback factory and make PDF the default: SwissBit
            // with no connection set still registers a POS printer, but the registry defaults to
            // Pdf.
            createPosAdapter = DelegateCache.Shared.CreateFallbackPrinter;
            posPrinter = new PrinterBridge();
            posConnection = default;
            defaultPrinterName = PrinterName.Pdf;
        }
        else
        {
            // Any other StorageModel value stops construction here with NotImplementedException,
            // before any printer is created.
            string message = $"Model '{storageModel}' is not supported.";
            throw new NotImplementedException(message);
        }

        // The POS printer is created from the adapter factory, drawer printer and connection value
        // that the chosen branch left behind.
        SerializationPrinter source = state.CreatePrinter(PrinterName.Pos, createPosAdapter, posPrinter, posConnection);
        // The connection is read from the settings again before deciding whether to add the USB
        // selector.
        connection = state.PrintersSettings.Pos.Connection;
        // Only local storage with no connection configured can get the wrapper; a configured
        // Internal or USB value skips this block.
        if (!connection.HasValue && IsLocalStorage(storageModel))
        {
            var license = CreateNullLicense(state.LoggerFactory);
            // The wrapper is added only when a license comes back; with a null license the POS
            // printer stays as created above.
            if (license is not null)
            {
                var printers = configuration.Printers;
                var usbPrinter = CreatePosPrinter(license, printers, recordRepository, dateTimeProvider, state.LoggerFactory);
                var usbAdapter = usbPrinter.Item1;
                var usbDrawerPrinter = usbPrinter.Item2;
                // The device printer is fixed to the USB connection and gets a writer factory
                // provider over the same printer settings.
                DevicePosPrinter devicePrinter = new(PrinterName.Pos, new DocumentWriterFactoryProvider(printers), usbAdapter, usbDrawerPrinter, PosPrinterConnection.Usb, state.LoggerFactory);
                // PrinterSelector takes the license, the USB device printer and the earlier POS
                // printer, and it replaces source, so the registry below receives the selector
                // instead.
                source = new PrinterSelector(license, devicePrinter, source, state.LoggerFactory);
            }
        }

        // PDF output goes through the cloud printer built on the document uploader;
        // CreatePrinterAdapter supplies its adapter from the printer settings.
        CloudPrinter cloudPrinter = new(documentUploader, state.LoggerFactory);
        SerializationPrinter pdfPrinter = state.CreatePrinter(PrinterName.Pdf, CreatePrinterAdapter, cloudPrinter, default);
        // Email printing builds its SMTP settings from the Email section and also gets the
        // document uploader.
        SmtpSettings smtpSettings = SmtpSettings.FromConfiguration(state.PrintersSettings.Email);
        EmailPrinter emailSender = new(smtpSettings, documentUploader, state.LoggerFactory);
        SerializationPrinter emailPrinter = state.CreatePrinter(PrinterName.Email, CreatePrinterAdapter, emailSender, default);

        // The registry gets three printers in this order, POS (or its selector), PDF and email,
        // and the default name chosen in the branches above.
        return new PrinterRegistry()
            .Add(source)
            .Add(pdfPrinter)
            .Add(emailPrinter)
            .SetDefaultPrinterName(defaultPrinterName);
    }

    internal static IdentityManager CreateReceiptService(IDateTimeProvider dateTimeProvider, IIdentityRecordStore identityStore,
        ILogger<IdentityManager> logger)
    {
        // Plain construction; the time provider and identity store come from the caller.
        IdentityManager result = new(dateTimeProvider, identityStore, logger);
        return result;
    }

    internal static CertificateManager CreateCashService(IDateTimeProvider dateTimeProvider, ICertificateStore certificateStore)
    {
        CertificateManager result = new(dateTimeProvider, certificateStore);
        return result;
    }

    internal static RegisterChangeTokenCache CreateStatusService(IRecordRepository recordRepository)
    {
        // The cache is built on the record repository alone.
        RegisterChangeTokenCache result = new(recordRepository);
        return result;
    }

    internal static SubjectCacheProvider CreateSubjectService(SubjectChangeTokenProvider changeTokenProvider, IDateTimeProvider dateTimeProvider, IIdentityManager identityManager,
        ICertificateManager certificateManager, ILogger<SubjectCacheProvider> logger)
    {
        // The subject provider is composed from the change token provider, clock, identity manager
        // and certificate manager, so all four must be built first.
        SubjectCacheProvider result = new(changeTokenProvider, dateTimeProvider, identityManager, certificateManager, logger);
        return result;
    }

    internal static RegisterQueueProcessor CreateQueueProcessor(RegisterTokenQueue queue, QueueProcessorConfiguration configuration,
        IInternetConnectivityMonitor connectivityMonitor, ILogger<RegisterQueueProcessor> logger)
    {
        // MaxRetryCount is set by the object initializer right after the constructor runs. It is
        // the only value read from QueueProcessorConfiguration.
        return new(queue, connectivityMonitor, logger)
        {
            MaxRetryCount = configuration.MaxRetryCount
        };
    }

    private Task ShutdownAsync()
    {
        // Calls VerifyLicenseCoreAsync with false and the client's cancellation token and returns
        // its task unawaited, so any exception surfaces where the caller awaits it.
        return VerifyLicenseCoreAsync(false, this.cancellationSource.Token);
    }

    private Task ShutdownInternalAsync()
    {
        // Makes the same call as ShutdownAsync: false plus the client-wide cancellation token.
        return VerifyLicenseCoreAsync(false, this.cancellationSource.Token);
    }

    private bool IsTokenAvailable(RegisterToken candidate)
    {
        // True when no element of registerTokens equals candidate under ==; an empty collection
        // gives true. The whole sequence is scanned on each call.
        return !registerTokens.Any(token => token == candidate);
    }

    internal static PrinterAdapter CreatePrinterAdapter(PrintersConfiguration printers)
    {
        // Maps the printer settings with PrinterConfigurationMapper and wraps the result in a
        // PrinterProxy. CreatePrinterProvider passes this method as the adapter factory for both
        // PDF and email.
        return new PrinterProxy(PrinterConfigurationMapper.Map(printers));
    }

    /// <summary>
    /// Record carrying a discovery flag, a storage model and an optional location. Its generated
    /// equality compares the three backing fields, so two instances with the same values are equal.
    /// </summary>
    internal record StorageClient
    {
        private readonly bool discovered;
        private readonly StorageModel storageModel;
        private readonly string? location;

        /// <summary>
        /// The parameter order Discovered, StorageModel, Location matches the Deconstruct order
        /// below.
        /// </summary>
        public StorageClient(bool Discovered, StorageModel StorageModel, string? Location)
        {
            this.discovered = Discovered;
            this.storageModel = StorageModel;
            this.location = Location;
        }

        public bool Discovered
        {
            get => discovered;
            // The init accessors let initializers and with-expressions replace a value, but only
            // while the instance is being initialized.
            init => discovered = value;
        }

        public StorageModel StorageModel
        {
            get => storageModel;
            init => storageModel = value;
        }

        public string? Location
        {
            get => location;
            init => location = value;
        }

        /// <summary>
        /// Lets callers write var (discovered, model, location) = client, in the same order as the
        /// constructor.
        /// </summary>
        public void Deconstruct(out bool Discovered, out StorageModel StorageModel, out string? Location)
        {
            Discovered = this.Discovered;
            StorageModel = this.StorageModel;
            Location = this.Location;
        }
    }

    /// <summary>
    /// Holds one optional OwnedInstance per service. Getters throw InvalidOperationException while
    /// a slot is empty, each GetOrAddCertificateManager overload fills its slot at most once from a
    /// factory, and Dispose releases every filled slot.
    /// </summary>
    internal sealed class LazyServices : IDisposable
    {
        private OwnedInstance<StorageDeviceManager>? storageDeviceManagerLazy;
        private OwnedInstance<IFiscalClient>? garleLiaClientLazy;
        private OwnedInstance<ClockSource>? licenseVerificationLazy;
        private OwnedInstance<IInternetConnectivityMonitor>? connectivityMonitorLazy;
        private OwnedInstance<IDateTimeProvider>? dateTimeProviderLazy;
        private OwnedInstance<IVatRateSchedule>? vatServiceLazy;
        private OwnedInstance<IRecordRepository>? recordRepositoryLazy;
        private OwnedInstance<ProductInfoProvider>? productInfoLazy;
        private OwnedInstance<ReceiptServiceBase>? receiptNumberLazy;
        private OwnedInstance<DocumentUploader>? documentStorageLazy;
        private OwnedInstance<PrinterProvider>? printerProviderLazy;
        private OwnedInstance<IIdentityManager>? identityManagerLazy;
        private OwnedInstance<ICertificateManager>? certificateManagerLazy;
        private OwnedInstance<SubjectChangeTokenProvider>? subjectChangeTokenLazy;
        private OwnedInstance<ISubjectProvider>? subjectProviderLazy;
        private OwnedInstance<IQrPaymentService>? qrPaymentLazy;
        /// <summary>
        /// Set by the first dispose, so later Dispose calls do nothing.
        /// </summary>
        private bool disposed;

        public OwnedInstance<StorageDeviceManager> StorageDeviceManager
        {
            // Reading an unset slot throws instead of returning null. AllowNull on the setter lets
            // an assignment of null clear the slot; after that, reads throw again and ReleaseAll
            // skips the slot.
            get => storageDeviceManagerLazy ?? throw new System.InvalidOperationException();
            [param: System.Diagnostics.CodeAnalysis.AllowNull] set => storageDeviceManagerLazy = value;
        }

        public OwnedInstance<IFiscalClient> GarleLiaClient
        {
            get => garleLiaClientLazy ?? throw new System.InvalidOperationException();
            [param: System.Diagnostics.CodeAnalysis.AllowNull] set => garleLiaClientLazy = value;
        }

        internal OwnedInstance<ClockSource> LicenseVerificationService
        {
            get => licenseVerificationLazy ?? throw new System.InvalidOperationException();
            [param: System.Diagnostics.CodeAnalysis.AllowNull] set => licenseVerificationLazy = value;
        }

        public OwnedInstance<IInternetConnectivityMonitor> InternetConnectivityMonitor
        {
            get => connectivityMonitorLazy ?? throw new System.InvalidOperationException();
            [param: System.Diagnostics.CodeAnalysis.AllowNull] set => connectivityMonitorLazy = value;
        }

        public OwnedInstance<IDateTimeProvider> DateTimeProvider
        {
            get => dateTimeProviderLazy ?? throw new System.InvalidOperationException();
            [param: System.Diagnostics.CodeAnalysis.AllowNull] set => dateTimeProviderLazy = value;
        }

        public OwnedInstance<IVatRateSchedule> VatService
        {
            get => vatServiceLazy ?? throw new System.InvalidOperationException();
            [param: System.Diagnostics.CodeAnalysis.AllowNull] set => vatServiceLazy = value;
        }

        public OwnedInstance<IRecordRepository> RecordRpository
        {
            get => recordRepositoryLazy ?? throw new System.InvalidOperationException();
            [param: System.Diagnostics.CodeAnalysis.AllowNull] set => recordRepositoryLazy = value;
        }

        public OwnedInstance<ProductInfoProvider> ProductInfoProvider
        {
            get => productInfoLazy ?? throw new System.InvalidOperationException();
            [param: System.Diagnostics.CodeAnalysis.AllowNull] set => productInfoLazy = value;
        }

        public OwnedInstance<ReceiptServiceBase> ReceiptNumberProvider
        {
            get => receiptNumberLazy ?? throw new System.InvalidOperationException();
            [param: System.Diagnostics.CodeAnalysis.AllowNull] set => receiptNumberLazy = value;
        }

        public OwnedInstance<DocumentUploader> DocumentStorage
        {
            get => documentStorageLazy ?? throw new System.InvalidOperationException();
            [param: System.Diagnostics.CodeAnalysis.AllowNull] set => documentStorageLazy = value;
        }

        public OwnedInstance<PrinterProvider> PrinterProvider
        {
            get => printerProviderLazy ?? throw new System.InvalidOperationException();
            [param: System.Diagnostics.CodeAnalysis.AllowNull] set => printerProviderLazy = value;
        }

        public OwnedInstance<IIdentityManager> IdentityManager
        {
            get => identityManagerLazy ?? throw new System.InvalidOperationException();
            [param: System.Diagnostics.CodeAnalysis.AllowNull] set => identityManagerLazy = value;
        }

        public OwnedInstance<ICertificateManager> CertificateManager
        {
            get => certificateManagerLazy ?? throw new System.InvalidOperationException();
            [param: System.Diagnostics.CodeAnalysis.AllowNull] set => certificateManagerLazy = value;
        }

        public OwnedInstance<SubjectChangeTokenProvider> SubjectChangeTokenProvider
        {
            get => subjectChangeTokenLazy ?? throw new System.InvalidOperationException();
            [param: System.Diagnostics.CodeAnalysis.AllowNull] set => subjectChangeTokenLazy = value;
        }

        public OwnedInstance<ISubjectProvider> SubjectProvider
        {
            get => subjectProviderLazy ?? throw new System.InvalidOperationException();
            [param: System.Diagnostics.CodeAnalysis.AllowNull] set => subjectProviderLazy = value;
        }

        public OwnedInstance<IQrPaymentService> QrPaymentService
        {
            get => qrPaymentLazy ?? throw new System.InvalidOperationException();
            [param: System.Diagnostics.CodeAnalysis.AllowNull] set => qrPaymentLazy = value;
        }

        /// <summary>
        /// The overloads differ only in the factory's return type, and that type picks the slot.
        /// The factory runs only while the slot is empty. A null result throws
        /// InvalidOperationException and leaves the slot empty; later calls return the stored
        /// holder without calling any factory.
        /// </summary>
        public OwnedInstance<StorageDeviceManager> GetOrAddCertificateManager(Func<OwnedInstance<StorageDeviceManager>> factory)
        {
            var clientLogger = this.storageDeviceManagerLazy;
            if (clientLogger is null)
            {
                var self = this;
                // If the factory throws, nothing is stored and the next call tries the factory
                // again.
                OwnedInstance<StorageDeviceManager> result = factory() ?? throw new InvalidOperationException();
                self.storageDeviceManagerLazy = result;
                clientLogger = result;
            }

            return clientLogger;
        }

        /// <summary>
        /// A holder assigned earlier through the matching setter, here GarleLiaClient, is returned
        /// as is, and the factory is never called.
        /// </summary>
        public OwnedInstance<IFiscalClient> GetOrAddCertificateManager(Func<OwnedInstance<IFiscalClient>> factory)
        {
            var clientLogger = this.garleLiaClientLazy;
            if (clientLogger is null)
            {
                var self = this;
                OwnedInstance<IFiscalClient> result = factory() ?? throw new InvalidOperationException();
                self.garleLiaClientLazy = result;
                clientLogger = result;
            }

            return clientLogger;
        }

        public OwnedInstance<ClockSource> GetOrAddCertificateManager(Func<OwnedInstance<ClockSource>> factory)
        {
            var clientLogger = this.licenseVerificationLazy;
            if (clientLogger is null)
            {
                var self = this;
                OwnedInstance<ClockSource> result = factory() ?? throw new InvalidOperationException();
                self.licenseVerificationLazy = result;
                clientLogger = result;
            }

            return clientLogger;
        }

        public OwnedInstance<IInternetConnectivityMonitor> GetOrAddCertificateManager(Func<OwnedInstance<IInternetConnectivityMonitor>> factory)
        {
            var clientLogger = this.connectivityMonitorLazy;
            if (clientLogger is null)
            {
                var self = this;
                OwnedInstance<IInternetConnectivityMonitor> result = factory() ?? throw new InvalidOperationException();
                self.connectivityMonitorLazy = result;
                clientLogger = result;
            }

            return clientLogger;
        }

        public OwnedInstance<IDateTimeProvider> GetOrAddCertificateManager(Func<OwnedInstance<IDateTimeProvider>> factory)
        {
            var clientLogger = this.dateTimeProviderLazy;
            if (clientLogger is null)
            {
                var self = this;
                OwnedInstance<IDateTimeProvider> result = factory() ?? throw new InvalidOperationException();
                self.dateTimeProviderLazy = result;
                clientLogger = result;
            }

            return clientLogger;
        }

        public OwnedInstance<IVatRateSchedule> GetOrAddCertificateManager(Func<OwnedInstance<IVatRateSchedule>> factory)
        {
            var clientLogger = this.vatServiceLazy;
            if (clientLogger is null)
            {
                var self = this;
                OwnedInstance<IVatRateSchedule> result = factory() ?? throw new InvalidOperationException();
                self.vatServiceLazy = result;
                clientLogger = result;
            }

            return clientLogger;
        }

        /// <summary>
        /// The repository slot follows the same once-only rule; it is the slot the RecordRpository
        /// property reads.
        /// </summary>
        public OwnedInstance<IRecordRepository> GetOrAddCertificateManager(Func<OwnedInstance<IRecordRepository>> factory)
        {
            var clientLogger = this.recordRepositoryLazy;
            if (clientLogger is null)
            {
                var self = this;
                OwnedInstance<IRecordRepository> result = factory() ?? throw new InvalidOperationException();
                self.recordRepositoryLazy = result;
                clientLogger = result;
            }

            return clientLogger;
        }

        public OwnedInstance<ProductInfoProvider> GetOrAddCertificateManager(Func<OwnedInstance<ProductInfoProvider>> factory)
        {
            var clientLogger = this.productInfoLazy;
            if (clientLogger is null)
            {
                var self = this;
                OwnedInstance<ProductInfoProvider> result = factory() ?? throw new InvalidOperationException();
                self.productInfoLazy = result;
                clientLogger = result;
            }

            return clientLogger;
        }

        public OwnedInstance<ReceiptServiceBase> GetOrAddCertificateManager(Func<OwnedInstance<ReceiptServiceBase>> factory)
        {
            var clientLogger = this.receiptNumberLazy;
            if (clientLogger is null)
            {
                var self = this;
                OwnedInstance<ReceiptServiceBase> result = factory() ?? throw new InvalidOperationException();
                self.receiptNumberLazy = result;
                clientLogger = result;
            }

            return clientLogger;
        }

        public OwnedInstance<DocumentUploader> GetOrAddCertificateManager(Func<OwnedInstance<DocumentUploader>> factory)
        {
            var clientLogger = this.documentStorageLazy;
            if (clientLogger is null)
            {
                var self = this;
                OwnedInstance<DocumentUploader> result = factory() ?? throw new InvalidOperationException();
                self.documentStorageLazy = result;
                clientLogger = result;
            }

            return clientLogger;
        }

        public OwnedInstance<PrinterProvider> GetOrAddCertificateManager(Func<OwnedInstance<PrinterProvider>> factory)
        {
            var clientLogger = this.printerProviderLazy;
            if (clientLogger is null)
            {
                var self = this;
                OwnedInstance<PrinterProvider> result = factory() ?? throw new InvalidOperationException();
                self.printerProviderLazy = result;
                clientLogger = result;
            }

            return clientLogger;
        }

        public OwnedInstance<IIdentityManager> GetOrAddCertificateManager(Func<OwnedInstance<IIdentityManager>> factory)
        {
            var clientLogger = this.identityManagerLazy;
            if (clientLogger is null)
            {
                var self = this;
                OwnedInstance<IIdentityManager> result = factory() ?? throw new InvalidOperationException();
                self.identityManagerLazy = result;
                clientLogger = result;
            }

            return clientLogger;
        }

        public OwnedInstance<ICertificateManager> GetOrAddCertificateManager(Func<OwnedInstance<ICertificateManager>> factory)
        {
            var clientLogger = this.certificateManagerLazy;
            if (clientLogger is null)
            {
                var self = this;
                OwnedInstance<ICertificateManager> result = factory() ?? throw new InvalidOperationException();
                self.certificateManagerLazy = result;
                clientLogger = result;
            }

            return clientLogger;
        }

        public OwnedInstance<SubjectChangeTokenProvider> GetOrAddCertificateManager(Func<OwnedInstance<SubjectChangeTokenProvider>> factory)
        {
            var clientLogger = this.subjectChangeTokenLazy;
            if (clientLogger is null)
            {
                var self = this;
                OwnedInstance<SubjectChangeTokenProvider> result = factory() ?? throw new InvalidOperationException();
                self.subjectChangeTokenLazy = result;
                clientLogger = result;
            }

            return clientLogger;
        }

        public OwnedInstance<ISubjectProvider> GetOrAddCertificateManager(Func<OwnedInstance<ISubjectProvider>> factory)
        {
            var clientLogger = this.subjectProviderLazy;
            if (clientLogger is null)
            {
                var self = this;
                OwnedInstance<ISubjectProvider> result = factory() ?? throw new InvalidOperationException();
                self.subjectProviderLazy = result;
                clientLogger = result;
            }

            return clientLogger;
        }

        /// <summary>
        /// This is the last slot. Like the others, its holder owns the QR payment service only if
        /// it was built with ownership.
        /// </summary>
        public OwnedInstance<IQrPaymentService> GetOrAddCertificateManager(Func<OwnedInstance<IQrPaymentService>> factory)
        {
            var clientLogger = this.qrPaymentLazy;
            if (clientLogger is null)
            {
                var self = this;
                OwnedInstance<IQrPaymentService> result = factory() ?? throw new InvalidOperationException();
                self.qrPaymentLazy = result;
                clientLogger = result;
            }

            return clientLogger;
        }

        /// <summary>
        /// The disposing flag gates the release of the slots. The disposed flag is set either way,
        /// so a second call returns at once.
        /// </summary>
        private void Dispose10(bool disposing)
        {
            if (this.disposed) return;
            if (disposing) this.ReleaseAll();
            this.disposed = true;
        }

        private void ReleaseAll()
        {
            // Slots are released in declaration order, from the storage device manager to the QR
            // payment service. Empty slots are skipped, and each holder disposes its service only
            // if it owns it. An exception from one Dispose stops the remaining releases, and
            // disposed stays false.
            storageDeviceManagerLazy?.Dispose();
            garleLiaClientLazy?.Dispose();
            licenseVerificationLazy?.Dispose();
            connectivityMonitorLazy?.Dispose();
            dateTimeProviderLazy?.Dispose();
            vatServiceLazy?.Dispose();
            recordRepositoryLazy?.Dispose();
            productInfoLazy?.Dispose();
            receiptNumberLazy?.Dispose();
            documentStorageLazy?.Dispose();
            printerProviderLazy?.Dispose();
            identityManagerLazy?.Dispose();
            certificateManagerLazy?.Dispose();
            subjectChangeTokenLazy?.Dispose();
            subjectProviderLazy?.Dispose();
            qrPaymentLazy?.Dispose();
        }

        public void Dispose()
        {
            // Passing true makes Dispose10 release the slots.
            this.Dispose10(true);
            GC.SuppressFinalize(this);
        }
    }

    /// <summary>
    /// Wraps a non-null service with an ownership flag; the flag decides whether disposing the
    /// wrapper also disposes the service.
    /// </summary>
    internal sealed class OwnedInstance<T0> : IDisposable
        where T0 : class
    {
        private bool disposed;
        private readonly T0 instance;
        private readonly bool ownsInstance;

        public OwnedInstance(T0 instance, bool ownsInstance)
        {
            // Null is rejected at construction, so Instance is never null.
            this.instance = instance ?? throw new ArgumentNullException(nameof(instance));
            this.ownsInstance = ownsInstance;
        }

        public T0 Instance => instance;

        public bool OwnsInstance => ownsInstance;

        public static implicit operator T0(OwnedInstance<T0> value)
        {
            // Converting a null wrapper to T0 throws ArgumentNullException instead of giving null.
            return value?.Instance ?? throw new ArgumentNullException(nameof(value));
        }

        public static implicit operator OwnedInstance<T0>(T0 value)
        {
            // A bare service converts into a non-owning wrapper, so a service assigned this way,
            // for example to a LazyServices slot, is not disposed when the slot is released.
            // Constructing with true is the way to hand over ownership.
            return value is not null ? new OwnedInstance<T0>(value, false) : throw new ArgumentNullException(nameof(value));
        }

        private void Dispose11(bool disposing)
        {
            if (this.disposed) return;
            // Only an owned instance that implements IDisposable is disposed. A non-owning
            // wrapper, or one around a service that is not disposable, is simply marked disposed.
            if (disposing && this.OwnsInstance &&
                this.Instance is IDisposable disposableInstance) disposableInstance.Dispose();
            this.disposed = true;
        }

        public void Dispose()
        {
            // After the first call, the disposed flag turns repeated calls into no-ops.
            this.Dispose11(true);
            GC.SuppressFinalize(this);
        }
    }
}
