/*
 * Opens the entry store for a cash register device from a configured path. The path may be either
 * an existing file or a directory. LoadDeviceInfoAsync queries device memory for storage info and
 * builds a file name context from the device model and serial number. It then resolves the final
 * file path and builds an index table storage service. That service uses a connection string
 * carrying the path and the same context as its storage id.
 */
using App.Device;
using App.RegistrationSync;
using CollectionExtensions;
using Utilities;
using WellaLio;
using WellaLio.Core.Services;
using WellaLio.Core.Data;
using WellaLio.Storage.Indexing.Services;
using Storage;
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using IPrinterStatusProvider = Utilities.IPrinterStatusProvider;

namespace CashRegister;

internal abstract class IndexTableLoader : CashRegisterDevice
{
    private readonly ILoggerFactory loggerFactory;

    private readonly ILogger<IndexTableLoader> logger;

    private readonly string indexTablePath;

    private ILogger<IndexTableLoader> Logger
    {
        get
        {
            return logger;
        }
    }

    protected string IndexTablePath
    {
        get
        {
            return indexTablePath;
        }
    }

    internal IndexTableLoader(string indexTablePath, IDeviceMemory memory, BlockSource blockSource, IPrinterStatusRepository printerStatusRepository, IPrinterStatusProvider printerStatusProvider, ClockSource clockSource, IDateTimeProvider dateTimeProvider, ILoggerFactory loggerFactory) : base(memory, blockSource, printerStatusRepository, printerStatusProvider, clockSource, dateTimeProvider, loggerFactory)
    {
        // The base constructor has already run by this point, so a null path throws only after
        // base initialisation.
        this.indexTablePath = indexTablePath ?? throw new ArgumentNullException(Messages.Strings.OS());
        logger = LoggerFactoryExtensions.CreateLogger<IndexTableLoader>(loggerFactory);
        // Kept so that LoadDeviceInfoAsync can pass it on to the storage service builder.
        this.loggerFactory = loggerFactory;
        LoggerExtensions.LogDebug(Logger, Messages.Strings.GetTableString2589(), IndexTablePath);
    }

    protected async override Task<EntryStore> LoadDeviceInfoAsync(CancellationToken cancellationToken)
    {
        LoggerExtensions.LogDebug(Logger, Messages.Strings.GetTableString2671());
        StorageInfo storageInfo = await Memory.GetStorageInfoAsync(cancellationToken).ConfigureAwait(continueOnCapturedContext: false);
        // One context serves both the generated file name and the storage id. A device with a
        // different serial number therefore gets a different file in the same directory.
        FileNameContext context = new FileNameContext(Memory.Model, storageInfo.Product.SerialNumber);
        string path = ResolveIndexTablePath(IndexTablePath, context);
        LoggerExtensions.LogDebug(Logger, Messages.Strings.mf(), path);
        EntryStore result = new IndexTableStorageServiceBuilder(new IndexTableStorageConnectionStringBuilder().SetDataSource(path).SetStorageId(context).Build(), loggerFactory).Build();
        return result;
    }

    /// <summary>
    /// An existing file path is returned unchanged. Any other path is treated as a directory, which
    /// is created if missing, and the generated file name is joined to it.
    /// </summary>
    private static string ResolveIndexTablePath(string directoryOrFilePath, FileNameContext context)
    {
        if (File.Exists(directoryOrFilePath))
        {
            return directoryOrFilePath;
        }

        if (!Directory.Exists(directoryOrFilePath))
        {
            // Creating the directory here means the store can later create its file inside it.
            Directory.CreateDirectory(directoryOrFilePath);
        }

        string path = FileNameGenerator.GetFileName(context);
        return Path.Combine(directoryOrFilePath, path);
    }
}
