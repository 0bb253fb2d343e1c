/*
 * Abstract base for a cash-register storage device that presents one device memory through several
 * record, certificate, connection and printer-status interfaces. The constructor null-checks every
 * dependency, builds its own logger and subscribes to the memory's connection state changes.
 * Subclasses supply whether the device is virtual, its storage model, which products it handles
 * and how device info is loaded. The two upload methods pass straight through to the memory.
 * Dispose detaches the connection handler and releases any active session, once only.
 */
#nullable enable
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using WellaLio;
using WellaLio.Core.Services;
using App.Device;
using App.RegistrationSync;
using App.ValidationRules;
using CashRegister;
using CollectionExtensions;
using DeviceDiscovery;
using Utilities;
using WellaLio.Core.Data;
using WellaLio.Core.Data.Records;
using IPrinterStatusProvider = Utilities.IPrinterStatusProvider;
using IRecordRepository = App.ValidationRules.IRecordRepository;

namespace Storage
{
    internal abstract partial class CashRegisterDevice : IRecordRepository, IIdentityRecordStore, ICertificateStore, IConnectionProvider, IPrinterStatusProvider, IPrinterStatusRepository, IDisposable
    {
        const uint ConnectionTimeoutMs = 3000;
        const uint RetryDelayMs = 50;

        public event EventHandler<IdentityRecord>? IdentityChanged;
        public event EventHandler<CertificateRecord>? CertificateChanged;
        public event EventHandler<RegistrationRequestRecord>? RegistrationRequestChanged;

        readonly IPrinterStatusRepository printerOptions;
        readonly IPrinterStatusProvider connectionOptions;
        readonly IDateTimeProvider dateTimeProvider;
        readonly ILoggerFactory loggerFactory;

        readonly SyncLock indexLock = new SyncLock();
        readonly SyncLock blockLock = new SyncLock();
        readonly SyncLock recordLock = new SyncLock();

        /// <summary>
        /// Current device session, if any; Dispose disposes it and sets it back to null.
        /// </summary>
        DeviceSession? activeScope;

        readonly IDeviceMemory memory;
        readonly BlockSource serializer;
        readonly ClockSource licenseVerification;
        readonly SyncLock storageLock;
        readonly ILogger<CashRegisterDevice> logger;

        bool disposed;

        /// <summary>
        /// Throws ArgumentNullException for any null dependency, so every field below is non-null
        /// once construction succeeds.
        /// </summary>
        internal CashRegisterDevice(IDeviceMemory memory, BlockSource serializer, IPrinterStatusRepository printerOptions, IPrinterStatusProvider connectionOptions, ClockSource licenseVerification, IDateTimeProvider dateTimeProvider, ILoggerFactory loggerFactory)
        {
            this.memory = memory ?? throw new ArgumentNullException(nameof(memory));
            this.serializer = serializer ?? throw new ArgumentNullException(nameof(serializer));
            this.printerOptions = printerOptions ?? throw new ArgumentNullException(nameof(printerOptions));
            this.connectionOptions = connectionOptions ?? throw new ArgumentNullException(nameof(connectionOptions));
            this.dateTimeProvider = dateTimeProvider ?? throw new ArgumentNullException(nameof(dateTimeProvider));
            this.loggerFactory = loggerFactory ?? throw new ArgumentNullException(nameof(loggerFactory));

            logger = loggerFactory.CreateLogger<CashRegisterDevice>();

            this.licenseVerification = licenseVerification ?? throw new ArgumentNullException(nameof(licenseVerification));

            storageLock = new SyncLock();

            // Must come after memory is assigned, because Connection reads Memory.Connection;
            // Dispose removes this same handler.
            Connection.StateChanged += OnConnectionStateChanged;
        }

        public abstract bool IsVirtual { get; }

        public abstract StorageModel StorageModel { get; }

        protected abstract bool CanHandleProduct(ProductId productId);

        protected abstract Task<EntryStore> LoadDeviceInfoAsync(CancellationToken cancellationToken);

        protected IDeviceMemory Memory => memory;
        /// <summary>
        /// Read through Memory on every access, so the unsubscribe in Dispose only matches if the
        /// memory still returns the monitor it returned at construction.
        /// </summary>
        public IConnectionMonitor Connection => Memory.Connection;
        protected BlockSource Serializer => serializer;

        protected ClockSource LicenseVerificationService => licenseVerification;

        SyncLock Lock => storageLock;

        ILogger<CashRegisterDevice> Logger => logger;

        /// <summary>
        /// Delegates to the injected printer-status repository rather than holding its own setting.
        /// </summary>
        public bool IsPrinterReadinessRequired => printerOptions.IsPrinterReadinessRequired;

        /// <summary>
        /// Memory is typed as IDeviceMemory, so this cast throws InvalidCastException when the
        /// memory instance does not also implement IConnectionProvider; the same holds for the
        /// chunked upload below.
        /// </summary>
        public Task<IMemoryStreamingStatus> UploadMemoryStreamAsync(Stream stream, IProgress<IMemoryStreamingStatus> progress, CancellationToken cancellationToken)
            => ((IConnectionProvider)Memory).UploadMemoryStreamAsync(stream, progress, cancellationToken);

        public Task<IMemoryStreamingStatus> UploadMemoryStreamPartAsync(Stream stream, uint chunkSize, IProgress<IMemoryStreamingStatus> progress, CancellationToken cancellationToken)
            => ((IConnectionProvider)Memory).UploadMemoryStreamPartAsync(stream, chunkSize, progress, cancellationToken);

        /// <summary>
        /// Idempotent: the disposed flag makes a second call return immediately without touching
        /// the connection or session again.
        /// </summary>
        public void Dispose()
        {
            if (disposed)
                return;

            // Detaching first means no further state-change callbacks reach this instance while
            // the session is torn down.
            Connection.StateChanged -= OnConnectionStateChanged;
            activeScope?.Dispose();
            activeScope = null;
            disposed = true;
        }
    }
}
