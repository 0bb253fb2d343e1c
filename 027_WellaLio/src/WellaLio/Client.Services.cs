using App.Device;
using App.Printing;
using App.Serialization;
using Assertions;
using CashRegisterCache;
using Conversions;
using DeviceDiscovery;
using GarleLia.Results;
using Microsoft.Extensions.Logging;
using Utilities;
using VatRates;
using WellaLio.Configuration;
using WellaLio.Core.Data;
using WellaLio.Core.Services;
using IRecordRepository = App.ValidationRules.IRecordRepository;

namespace WellaLio;

public sealed partial class Client
{
    /// <summary>
    /// Fills every empty slot of the service container with the service its factory builds, in the
    /// order the services depend on each other. A new container is made when none is given; the
    /// services created here are disposed with the container when <paramref name="disposeServices"/> is true.
    /// </summary>
    private static LazyServices BuildServices(LazyServices? services, bool disposeServices, ClientConfiguration configuration, ILogger logger, ILoggerFactory loggerFactory)
    {
        // A null container gets a new one. In a given container, each slot's factory runs only
        // when the slot is empty.
        services ??= new LazyServices();

        // The e-Kasa service address is also the address the connectivity and server time probes ask.
        Uri endpoint = GetServiceUri(configuration.GarleLiaClient);

        // Wrapped as not owned, so the shared default manager is never disposed with the
        // container, whatever disposeServices says.
        StorageDeviceManager storageDeviceManager = services.GetOrAddCertificateManager(() => new OwnedInstance<StorageDeviceManager>(StorageDeviceManager.Default, false)).Instance;
        // Only registered here; nothing later in this method uses the instance.
        services.GetOrAddCertificateManager(() => new OwnedInstance<IFiscalClient>(CreateRepository(logger, configuration.GarleLiaClient, loggerFactory), disposeServices));
        ClockSource licenseVerification = services.GetOrAddCertificateManager(() => new OwnedInstance<ClockSource>(CreateLicenseVerifier(loggerFactory, configuration.Storage.StorageModel), disposeServices)).Instance;
        IInternetConnectivityMonitor connectivityMonitor = services.GetOrAddCertificateManager(() => new OwnedInstance<IInternetConnectivityMonitor>(CreateConnectivityMonitor(endpoint, configuration.ConnectivityMonitor, loggerFactory), disposeServices)).Instance;
        // Needs the connectivity monitor, so it must come after it. Later factories get whatever
        // instance each slot already holds, not necessarily one built here.
        IDateTimeProvider dateTimeProvider = services.GetOrAddCertificateManager(() => new OwnedInstance<IDateTimeProvider>(CreateDateTimeProvider(endpoint, configuration.DateTimeProvider, connectivityMonitor, loggerFactory), disposeServices)).Instance;
        services.GetOrAddCertificateManager(() => new OwnedInstance<IVatRateSchedule>(CreateSystemClock(), disposeServices));
        // Depends on the license verifier and the date-time provider, so both slots must be filled
        // first.
        IRecordRepository recordRepository = services.GetOrAddCertificateManager(() => new OwnedInstance<IRecordRepository>(CreateRecordRepository(configuration.Storage, licenseVerification, dateTimeProvider, logger, loggerFactory), disposeServices)).Instance;
        services.GetOrAddCertificateManager(() => new OwnedInstance<ProductInfoProvider>(CreateQueueProcessor(recordRepository), disposeServices));
        services.GetOrAddCertificateManager(() => new OwnedInstance<ReceiptServiceBase>(CreateRecordProcessor(recordRepository, loggerFactory), disposeServices));
        DocumentUploader documentStorage = services.GetOrAddCertificateManager(() => new OwnedInstance<DocumentUploader>(new PdfDocumentDirectory(configuration.Printers.Pdf), disposeServices)).Instance;
        services.GetOrAddCertificateManager(() => new OwnedInstance<PrinterProvider>(CreatePrinterProvider(logger, configuration, recordRepository, dateTimeProvider, documentStorage, loggerFactory), disposeServices));
        // The repository must also implement IIdentityRecordStore, or this cast throws
        // InvalidCastException when the slot is empty.
        IIdentityManager identityManager = services.GetOrAddCertificateManager(() => new OwnedInstance<IIdentityManager>(CreateReceiptService(dateTimeProvider, (IIdentityRecordStore)recordRepository, loggerFactory.CreateLogger<IdentityManager>()), disposeServices)).Instance;
        // The repository must also implement ICertificateStore for the same reason.
        ICertificateManager certificateManager = services.GetOrAddCertificateManager(() => new OwnedInstance<ICertificateManager>(CreateCashService(dateTimeProvider, (ICertificateStore)recordRepository), disposeServices)).Instance;
        SubjectChangeTokenProvider changeTokenProvider = services.GetOrAddCertificateManager(() => new OwnedInstance<SubjectChangeTokenProvider>(CreateStatusService(recordRepository), disposeServices)).Instance;
        services.GetOrAddCertificateManager(() => new OwnedInstance<ISubjectProvider>(CreateSubjectService(changeTokenProvider, dateTimeProvider, identityManager, certificateManager, loggerFactory.CreateLogger<SubjectCacheProvider>()), disposeServices));
        // The same instance fills both printer parameters of the QR payment service.
        var qrPaymentPrinters = new QrPaymentPrinters();
        // Gets its connection from the repository's connection monitor and sends through the
        // repository.
        services.GetOrAddCertificateManager(() => new OwnedInstance<IQrPaymentService>(new QrPaymentService(configuration.QrPayments, loggerFactory, certificateManager, recordRepository.Connection, qrPaymentPrinters, qrPaymentPrinters, new CommunicationSender(recordRepository)), disposeServices));

        return services;
    }

    /// <summary>
    /// The configured service address, else the address of the configured e-Kasa environment (production when none is set).
    /// </summary>
    private static Uri GetServiceUri(GarleLiaClientConfiguration configuration)
        => configuration.ServiceUrl ?? EnvironmentExtensions.ToKind(configuration.Environment ?? GarleLiaEnvironment.Production).GetEnvironmentUri();
}
