using WellaLio.Core.Data;
using WellaLio.Helpers;
using WellaLio.StorageManagement.Migrations.Domain;
using WellaLio.StorageManagement.Migrations.Exceptions;
using WellaLio.StorageManagement.Migrations.Helpers;
using WellaLio.StorageManagement.Migrations.Services;
using WellaLio.StorageManagement.Migrations.Services.V1;
using WellaLio.StorageManagement.Migrations.Services.V2;
using Microsoft.Extensions.Logging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace WellaLio.StorageManagement.Migrations;

public sealed class MigrationManager
{
    private readonly ILogger<MigrationManager> logger;
    private readonly IndexTableMigrationService migrationService;
    private readonly IChduSerialDeviceManagement chduSerialDeviceManagement;
    private readonly IChduStorageFactory chduStorageFactory;

    public MigrationManager(ILoggerFactory loggerFactory)
        : this(CreateDefaultChduSerialDeviceManagement(), CreateDefaultChduStorageFactory(loggerFactory), loggerFactory)
    {
    }

    /// <summary>
    /// The devices and storage factory can be injected here. The public constructor wires up the
    /// default implementations.
    /// </summary>
    internal MigrationManager(IChduSerialDeviceManagement chduSerialDeviceManagement, IChduStorageFactory chduStorageFactory, ILoggerFactory loggerFactory)
    {
        this.chduSerialDeviceManagement = chduSerialDeviceManagement ?? throw new ArgumentNullException(nameof(chduSerialDeviceManagement));
        this.chduStorageFactory = chduStorageFactory ?? throw new ArgumentNullException(nameof(chduStorageFactory));
        this.logger = loggerFactory.CreateLogger<MigrationManager>();

        var indexTableMigrationToV1 = new IndexTableV1ToV2Migrator(loggerFactory);
        var indexTableMigrationV2 = new IndexTableV2Migrator(loggerFactory.CreateLogger<IndexTableV2Migrator>());
        // The migrators are handed to the service in this order, V2 before V1-to-V2.
        var indexTableMigrations = new List<IIndexTableMigrator>
        {
            indexTableMigrationV2,
            indexTableMigrationToV1
        };
        this.migrationService = new IndexTableMigrationService(indexTableMigrations, loggerFactory);
    }

    public async Task<IEnumerable<MigrationResult>> MigrateAsync(string configFilePath, CancellationToken cancellationToken)
    {
        if (string.IsNullOrEmpty(configFilePath))
            throw new ArgumentException("Hodnota nesmie byť prázdna.", nameof(configFilePath));

        var configuration = StorageConfigurationHelper.Load(configFilePath);

        // index table info

        var fromDataSource = configuration.IndexTablePath;
        bool isIndexTableDirOrPathSet = !string.IsNullOrEmpty(fromDataSource);
        if (isIndexTableDirOrPathSet)
        {
            fromDataSource = GetAbsolutePath(fromDataSource);
        }
        else
        {
            fromDataSource = Path.Combine(GarleLiaPathHelper.AppDataDirectoryPath, "indexTable*.dat");
        }

        var context = new MigrationContext(fromDataSource)
        {
            StorageModel = configuration.StorageModel,
            StorageSerialPortName = configuration.SerialPortName
        };

        var results = await this.MigrateAsync(context, cancellationToken).ConfigureAwait(false);

        // if original file path or file name/directory pattern set, file cannot be moved -> its not possible to recognize which file must be moved to migrated
        if (isIndexTableDirOrPathSet)
        {
            // When a path is set, only the first result is used. A single file path stops on the
            // first failure, so the batch holds at most one migration. An empty result is
            // returned as is, and a table already at the target version is left in place.
            var result = results.FirstOrDefault();
            if (result != null && result.State == MigrationResultStatus.Migrated && result.Migration.IsUpgrade())
            {
                var migration = result.Migration;
                string fromDataSourceBackupFileName = GetOriginDataSourceBackupFileName(migration.FromIndexTable.DataSource, migration.FromIndexTable.Version);
                // This swaps the migrated file into the configured path and moves the original to
                // a timestamped backup. The configured path keeps pointing at a table of the
                // newest version.
                File.Replace(migration.ToIndexTable.DataSource, migration.FromIndexTable.DataSource, fromDataSourceBackupFileName);
            }
        }
        else
        {
            // Only upgrades that succeeded are touched. The original is renamed to a ".backup"
            // name, which no longer matches the "indexTable*.dat" pattern. A later run therefore
            // does not find and migrate it again.
            foreach (var migration in results.Where(i => i.State == MigrationResultStatus.Migrated && i.Migration.IsUpgrade()).Select(i => i.Migration))
            {
                string fromDataSourceBackupFileName = GetOriginDataSourceBackupFileName(migration.FromIndexTable.DataSource, migration.FromIndexTable.Version);
                // File.Move fails if the destination exists, so any backup with the same name is
                // removed first.
                FileHelper.TryDeleteFile(fromDataSourceBackupFileName);

                File.Move(migration.FromIndexTable.DataSource, fromDataSourceBackupFileName);
            }
        }
        return results;
    }

    // used by IsUpgradableAsync
    private async Task<ICollection<IndexTableInfo>> GetIndexTableInfoAsync(IEnumerable<IndexTableInfoRequestContext> indexTableInfoRequests, CancellationToken cancellationToken)
    {
        var result = new Collection<IndexTableInfo>();

        foreach (var indexTableInfoRequest in indexTableInfoRequests)
        {
            try
            {
                var indexTableInfo = await GetIndexTableInfoAsync(indexTableInfoRequest, cancellationToken).ConfigureAwait(false);
                result.Add(indexTableInfo);
            }
            catch (Exception exc)
            {
                // Unlike the migration path, any unreadable table here aborts the whole check
                // after being logged.
                logger.LogWarning(exc, "Nepodarilo sa vyčítať informácie tabuľky indexov.");
                throw;
            }
        }
        return result;
    }

    public async Task<IEnumerable<MigrationResult>> MigrateAsync(MigrationContext context, CancellationToken cancellationToken)
    {
        if (context == null)
            throw new ArgumentNullException(nameof(context));
        var lookupResult = FileHelper.FindFiles(FileLookupContext.Parse(context.FromDataSource));
        bool isBatch = !lookupResult.IsFilePath;
        // A folder or pattern can match many tables, and they cannot all be written to one
        // existing file. A target that is an existing file is therefore rejected before any table
        // is read.
        if (!lookupResult.IsFilePath && !string.IsNullOrEmpty(context.ToDataSource) && File.Exists(context.ToDataSource))
        {
            throw new ArgumentException("Ak cesta ku zdroju tabuľky indexov reprezentuje priečinok, cesta k cieľu musí byť prázdna alebo taktiež reprezentovať priečinok.", nameof(context));
        }

        var indexTableInfoRequests = lookupResult.DataSources.Select(dataSource =>
        {
            return new IndexTableInfoRequestContext(dataSource)
            {
                MemoryModel = context.StorageModel,
                MemorySerialNumber = context.StorageSerialNumber,
                MemorySerialPortName = context.StorageSerialPortName,
                DataSourceVersion = context.FromDataSourceVersion
            };
        });

        var migrationContexts = new List<IndexTableMigrationContext>();
        // A single file path fails fast by rethrowing. A pattern logs unreadable tables, skips
        // them and migrates the rest. The batch flag below follows the same rule.
        bool stopOnFirstFailure = lookupResult.IsFilePath;
        foreach (var indexTableInfoRequest in indexTableInfoRequests)
        {
            IndexTableInfo fromIndexTableInfo;
            try
            {
                fromIndexTableInfo = await GetIndexTableInfoAsync(indexTableInfoRequest, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception exc)
            {
                if (stopOnFirstFailure)
                {
                    throw;
                }
                logger.LogWarning(exc, "Nepodarilo sa vyčítať informácie tabuľky indexov.");
                continue;
            }

            // upgrade table index to latest version if requested version is null
            var toDataSourceVersion = context.ToDataSourceVersion;
            // With no requested version, the target is the highest version the service offers for
            // this particular table.
            if (toDataSourceVersion == null)
            {
                var indexTableMigrationOptions = migrationService.GetIndexTableMigrationOptions(fromIndexTableInfo);
                toDataSourceVersion = indexTableMigrationOptions.GetMaxMigrationVersion();
            }


            string toDataSource = context.ToDataSource;
            IndexTableInfo? toIndexTable = null;
            // The table is already at the target version. With no explicit target, source and
            // target become the same table, so nothing is rewritten.
            if (fromIndexTableInfo.Version == toDataSourceVersion)
            {
                if (string.IsNullOrEmpty(toDataSource))
                {
                    toDataSource = context.FromDataSource;
                    toIndexTable = fromIndexTableInfo;
                }
            }
            else if (string.IsNullOrEmpty(toDataSource))
            {
                // The default target sits in the source's folder and is named from the storage id
                // and the target version. Two sources with the same storage id therefore get the
                // same target name.
                toDataSource = Path.Combine(Path.GetDirectoryName(fromIndexTableInfo.DataSource), migrationService.GetIndexTableDefaultFileName(fromIndexTableInfo.StorageId, toDataSourceVersion.Value));
            }

            // An existing target file is reused only when it reads back at the requested version.
            // Otherwise a fresh target descriptor is built, and the stale file is deleted before
            // migrating.
            if (toIndexTable == null && File.Exists(toDataSource))
            {
                var toIndexTableInfoContext = new IndexTableInfoContext(toDataSource, toDataSourceVersion.Value, fromIndexTableInfo.StorageId);
                var toIndexTableInfoResult = await this.migrationService.GetIndexTableInfoAsync(toIndexTableInfoContext, cancellationToken).ConfigureAwait(false);

                if (toIndexTableInfoResult.IsSet)
                {
                    if (toIndexTableInfoResult.IndexTableInfo.Version == toDataSourceVersion)
                    {
                        toIndexTable = toIndexTableInfoResult.IndexTableInfo;
                    }
                }
            }

            if (toIndexTable == null)
            {
                toIndexTable = new IndexTableInfo(
                    dataSource: toDataSource,
                    version: toDataSourceVersion.Value,
                    storageId: fromIndexTableInfo.StorageId,
                    blocksCount: 0);
            }

            var migrationContext = new IndexTableMigrationContext(
                fromIndexTable: fromIndexTableInfo,
                toIndexTable: toIndexTable);

            migrationContexts.Add(migrationContext);
            // This resets the target so the next table in the loop does not inherit it.
            toIndexTable = null;
        }

        var batchRequest = new BatchMigrationRequest(
            contexts: migrationContexts,
            stopOnFirstFailure: !isBatch
        );

        var response = await MigrateBatchAsync(batchRequest, cancellationToken).ConfigureAwait(false);
        return response.Results;
    }

    public async Task<bool> IsUpgradableAsync(string configFilePath, CancellationToken cancellationToken)
    {
        if (string.IsNullOrEmpty(configFilePath))
            throw new ArgumentException("Hodnota nesmie byť prázdna.", nameof(configFilePath));

        var configuration = StorageConfigurationHelper.Load(configFilePath);

        // index table info

        var fromDataSource = configuration.IndexTablePath;
        if (!string.IsNullOrEmpty(fromDataSource))
        {
            fromDataSource = GetAbsolutePath(fromDataSource);
        }
        else
        {
            fromDataSource = Path.Combine(GarleLiaPathHelper.AppDataDirectoryPath, "indexTable*.dat");
        }

        var context = new IndexTableInfoRequestContext(fromDataSource)
        {
            MemoryModel = configuration.StorageModel,
            MemorySerialPortName = configuration.SerialPortName
        };

        return await IsUpgradableAsync(context, cancellationToken).ConfigureAwait(false);
    }

    public async Task<bool> IsUpgradableAsync(IndexTableInfoRequestContext context, CancellationToken cancellationToken)
    {
        if (context == null)
            throw new ArgumentNullException(nameof(context));
        var lookupResult = FileHelper.FindFiles(FileLookupContext.Parse(context.DataSource));

        var indexTableInfoRequests = lookupResult.DataSources.Select(dataSource =>
        {
            return new IndexTableInfoRequestContext(dataSource)
            {
                MemoryModel = context.MemoryModel,
                MemorySerialNumber = context.MemorySerialNumber,
                MemorySerialPortName = context.MemorySerialPortName,
                DataSourceVersion = context.DataSourceVersion
            };
        });

        var indexTableInfos = await GetIndexTableInfoAsync(indexTableInfoRequests, cancellationToken).ConfigureAwait(false);

        // The newest version the service supports across all tables, used to tell current tables
        // apart.
        var lastVersion = this.migrationService.GetMigrationOptions().GetMaxMigrationVersion();
        foreach (var indexTableInfo in indexTableInfos)
        {
            // A table already at the newest version is skipped, so later tables are still
            // checked.
            if (indexTableInfo.Version == lastVersion)
            {
                continue;
            }

            var options = this.migrationService.GetIndexTableMigrationOptions(indexTableInfo);
            // Otherwise the first upgradable table makes the answer true.
            if (options.IsUpdgradable())
            {
                return true;
            }
        }

        return false;
    }

    private static string GetOriginDataSourceBackupFileName(string fromDataSource, IndexTableVersion fromIndexTableVersion)
    {
        // ~backup
        return $"{fromDataSource}-v{fromIndexTableVersion}-{DateTime.UtcNow.Ticks}.backup";
    }

    private static string GetDestinationDataSourceFileName(string fromDataSource, IndexTableVersion toDataSourceVersion)
    {
        // This uses the same naming scheme as the backup, with a ".migrated" suffix for the
        // temporary target of an in-place upgrade.
        return $"{fromDataSource}-v{toDataSourceVersion}-{DateTime.UtcNow.Ticks}.migrated";
    }

    /// <summary>
    /// Migrates the batch of <see cref="IndexTableInfo"/> records of <see cref="BatchMigrationRequest.Migrations"/>.
    /// </summary>
    /// <param name="request">The request.</param>
    private async Task<BatchMigrationResult> MigrateBatchAsync(BatchMigrationRequest request, CancellationToken cancellationToken)
    {
        var results = new List<MigrationResult>();

        // Find migrations that would produce the same target path
        var collision = request.Migrations
            .GroupBy(i => i.ToIndexTable.DataSource)
            .Where(g => g.Count() > 1)
            .FirstOrDefault();
        if (collision != null)
        {
            var files = string.Join(", ", collision.Select(db => db.FromIndexTable.DataSource));
            throw new InvalidOperationException($"Migrácia nebude vykonaná, nakoľko sa našli viaceré tabuľky: {files}, ktoré by mali po vykonaní migrácie rovnaký názov. Tento problém môže byť spôsobený tým, že tieto tabuľky sa viažu k tomu istému chránenému dátovému úložisku. Určite konkrétny súbor, ktorý má byť migrovaný, alebo presuňte ostatné tabuľky mimo daného adresára.");
        }

        for (var i = 0; i < request.Migrations.Count; i++)
        {
            var migrationContext = request.Migrations[i];
            bool isInPlaceUpgrade = migrationContext.IsInPlaceUpgrade();
            // An in-place upgrade writes to a separate ".migrated" file first. The original stays
            // untouched until the migration has fully succeeded, and is then swapped in by
            // File.Replace.
            if (isInPlaceUpgrade)
            {
                // migrate to temporary file
                var toIndexTableTemp = new IndexTableInfo(
                    GetDestinationDataSourceFileName(migrationContext.FromIndexTable.DataSource, migrationContext.ToIndexTable.Version),
                    migrationContext.ToIndexTable.Version,
                    migrationContext.ToIndexTable.StorageId,
                    migrationContext.ToIndexTable.BlocksCount);

                migrationContext = new IndexTableMigrationContext(fromIndexTable: migrationContext.FromIndexTable, toIndexTable: toIndexTableTemp);
            }

            try
            {
                // A leftover target from an earlier run is removed so the migrator starts from an
                // empty file. An in-place migration is excluded, because its target is the source
                // itself.
                if (!migrationContext.IsInPlaceMigration && File.Exists(migrationContext.ToIndexTable.DataSource))
                {
                    FileHelper.TryDeleteFile(migrationContext.ToIndexTable.DataSource);
                }


                var toIndexTableInfo = await this.migrationService.MigrateAsync(migrationContext, cancellationToken).ConfigureAwait(false);
                // The context is rebuilt from the migrator's returned info, so the result carries
                // the written table, not the planned descriptor.
                migrationContext = new IndexTableMigrationContext(fromIndexTable: migrationContext.FromIndexTable, toIndexTable: toIndexTableInfo);

                if (isInPlaceUpgrade)
                {
                    // replace original data source file and move original to backup
                    string fromDataSourceBackupFileName = GetOriginDataSourceBackupFileName(migrationContext.FromIndexTable.DataSource, migrationContext.FromIndexTable.Version);
                    // This puts the temporary file at the original path and keeps the original as
                    // a timestamped backup in one call.
                    File.Replace(migrationContext.ToIndexTable.DataSource, migrationContext.FromIndexTable.DataSource, fromDataSourceBackupFileName);
                }

                var result = MigrationResult.Migrated(migrationContext);
                results.Add(result);
            }
            catch (Exception exc)
            {
                logger.LogWarning(exc, "Migrácia pre tabuľku indexov '{fromDataSource}', verzie '{fromVersion}' zlyhla.", migrationContext.FromIndexTable.DataSource, migrationContext.FromIndexTable.Version);
                // A partly written target is removed so it is not mistaken for a finished table
                // later. An in-place target is the source and is kept.
                if (!migrationContext.IsInPlaceMigration)
                {
                    FileHelper.TryDeleteFile(migrationContext.ToIndexTable.DataSource);
                }
                var result = MigrationResult.Failed(migrationContext, exc);
                results.Add(result);

                // With a single file the loop ends here. With a pattern the remaining tables are
                // still attempted, and each gets its own result.
                if (request.StopOnFirstFailure) break;
            }
        }

        return new BatchMigrationResult(request, results);
    }

    private static string GetAbsolutePath(string relativeOrAbsolutePath)
    {
        if (string.IsNullOrEmpty(relativeOrAbsolutePath))
            throw new ArgumentNullException(nameof(relativeOrAbsolutePath));

        // ak sa jedna o absolutnu cestu, skonci
        if (Path.IsPathRooted(relativeOrAbsolutePath))
            return relativeOrAbsolutePath;

        // Relative paths are resolved against the application data folder, not the process working
        // directory.
        return Path.Combine(GarleLiaPathHelper.AppDataDirectoryPath, relativeOrAbsolutePath);
    }

    private async Task<IndexTableInfo> GetIndexTableInfoAsync(IndexTableInfoRequestContext context, CancellationToken cancellationToken)
    {
        var indexTableInfoContext = new IndexTableInfoContext(
            dataSource: context.DataSource,
            version: context.DataSourceVersion,
            memoryModel: context.MemoryModel,
            memorySerialNumber: context.MemorySerialNumber);

        // The result starts as failed. If the direct read throws, it stays unset and the code
        // falls through to matching the table against attached devices.
        var indexTableInfoResult = IndexTableInfoResult.Failed();

        // Access to index table direct.
        try
        {
            indexTableInfoResult = await this.migrationService.GetIndexTableInfoAsync(indexTableInfoContext, cancellationToken).ConfigureAwait(false);
        }
        catch (Exception exc)
        {
            logger.LogWarning(exc, "Získanie informácií tabuľky indexov '{indexTable}' zlyhalo.", context.DataSource);
        }

        // OK, info indexov successfully get
        if (indexTableInfoResult.IsSet)
        {
            // A caller-given version must match what the table reports. Without a given version,
            // any version is accepted.
            if (context.DataSourceVersion.HasValue && context.DataSourceVersion != indexTableInfoResult.IndexTableInfo.Version)
            {
                throw new ArgumentException($"Nesprávna verzia indexovacej tabuľky. Očakávaná hodnota je {indexTableInfoResult.IndexTableInfo.Version}.", nameof(context));
            }

            return indexTableInfoResult.IndexTableInfo;
        }

        // The table could not be read with the configured storage details alone. Each attached
        // device's model and serial number is tried in turn until one opens it.
        logger.LogInformation("Informácie tabuľky indexov '{indexTable}' sa nepodarilo získať. Aplikácia sa pokúsi priradiť tabuľku indexov k jednému z pripojených CHDÚ zariadení.", context.DataSource);
        var query = new ChduSerialDeviceQuery()
        {
            SerialPortName = context.MemorySerialPortName,
            Model = context.MemoryModel,
            SerialNumber = context.MemorySerialNumber
        };

        var findAttachableDeviceResult = await FindAttachableDeviceAsync(context.DataSource, query, cancellationToken).ConfigureAwait(false);
        if (findAttachableDeviceResult != null)
        {
            logger.LogInformation("Úložisko bolo úspešne priradené k tabuľke indexov.");

            if (context.DataSourceVersion.HasValue && context.DataSourceVersion != findAttachableDeviceResult.IndexTable.Version)
            {
                throw new ArgumentException($"Nesprávna verzia indexovacej tabuľky. Očakávaná hodnota je {findAttachableDeviceResult.IndexTable.Version}.", nameof(context));
            }

            return findAttachableDeviceResult.IndexTable;
        }

        throw new IndexTableMigrationException("K danej tabuľke indexov nebolo možné priradiť žiadne z pripojených CHDÚ zariadení.");
    }

    private async Task<FindAttachableDeviceResult?> FindAttachableDeviceAsync(string dataSource, ChduSerialDeviceQuery deviceQuery, CancellationToken cancellationToken)
    {
        cancellationToken.ThrowIfCancellationRequested();

        if (deviceQuery == null)
        {
            throw new ArgumentNullException(nameof(deviceQuery));
        }

        // NOTE:
        // If is set serial port to be used -> lets use him else use all available
        var serialPortsToLoad = !string.IsNullOrEmpty(deviceQuery.SerialPortName)
            ? new string[] { deviceQuery.SerialPortName }
            : Array.Empty<string>();

        IEnumerable<ChduSerialMemoryInfo> chduMemories = await LookupActiveChduMemoriesAsync(serialPortsToLoad, cancellationToken).ConfigureAwait(false);
        // -- SAME MODEL AS REQUIRED
        if (deviceQuery.Model != null)
        {
            // The filters are lazy. They are applied over the in-memory list each time Any, Count
            // and foreach enumerate it.
            chduMemories = chduMemories.Where(i => i.Device.Model == deviceQuery.Model);
        }

        // -- SAME SERIAL NUMBER AS REQUIRED
        if (!string.IsNullOrEmpty(deviceQuery.SerialNumber))
        {
            chduMemories = chduMemories.Where(i => string.Equals(i.SerialNumber, deviceQuery.SerialNumber, StringComparison.Ordinal));
        }

        // No device left after filtering is an error, which is different from devices existing
        // that do not fit the table. That second case returns null.
        if (!chduMemories.Any())
        {
            throw new InvalidOperationException("Sériové číslo sa nepodarilo získať. Nenašli sa žiadne pripojené CHDÚ zariadenia.");
        }

        logger.LogInformation("Bolo nájdených '{devicesCount}' pripojených CHDÚ zariadení.", chduMemories.Count());

        foreach (var chduMemoryInfo in chduMemories)
        {
            logger.LogInformation("Prebieha pokus o priradenie tabuľky indexov k úložisku '{chduName}' so sériovým číslom {serialNumber}, pripojenom na porte '{portName}'.", chduMemoryInfo.Device.Model, chduMemoryInfo.SerialNumber, chduMemoryInfo.Device.PortName);

            var templIndexTableInfoContext = new IndexTableInfoContext(dataSource: dataSource, memoryModel: chduMemoryInfo.Device.Model, memorySerialNumber: chduMemoryInfo.SerialNumber);

            var templIndexTableInfoResult = IndexTableInfoResult.Failed();
            try
            {
                templIndexTableInfoResult = await this.migrationService.GetIndexTableInfoAsync(templIndexTableInfoContext, cancellationToken).ConfigureAwait(false);
            }
            catch (Exception exc)
            {
                // IndexTableInfoResult is failed
                logger.LogInformation(exc, "Pokus o priradenie zlyhal.");
                // A device that fails to open the table is skipped. Only an unset result after
                // trying every device leads to null.
                continue;
            }

            // OK, index table info returned
            if (templIndexTableInfoResult.IsSet)
            {
                logger.LogInformation("Pokus o priradenie tabuľky '{dataSource}' k úložisku k úložisku '{chduName}' so sériovým číslom {serialNumber}, pripojenom na porte '{portName}' bol úspešný.", templIndexTableInfoResult.IndexTableInfo.DataSource, chduMemoryInfo.Device.Model, chduMemoryInfo.SerialNumber, chduMemoryInfo.Device.PortName);
                return new FindAttachableDeviceResult(templIndexTableInfoResult.IndexTableInfo, chduMemoryInfo);
            }

            logger.LogInformation("Informácie tabuľky indexov sa nepodarilo získať. Tabuľka nepatrí k danému úložisku.");
        }

        return null;
    }

    private async Task<IReadOnlyList<ChduSerialMemoryInfo>> LookupActiveChduMemoriesAsync(string[] serialPortNames, CancellationToken cancellationToken)
    {
        var pairs = new List<ChduSerialMemoryInfo>();

        // Get opened serial devices/ports
        var chduSerialDevices = this.chduSerialDeviceManagement.GetChduSerialDevices(serialPortNames);
        foreach (var deviceInfo in chduSerialDevices)
        {
            // Each storage is disposed before the next device is opened, so only one device
            // connection is held at a time.
            using var storage = this.chduStorageFactory.Create(deviceInfo);

            // The serial number is read from the device itself. It is what the later serial-number
            // filter compares with ordinal, case-sensitive equality.
            string serialNumber = await storage.GetSerialNumberAsync(cancellationToken).ConfigureAwait(false);
            var pair = new ChduSerialMemoryInfo(deviceInfo, serialNumber);

            pairs.Add(pair);
        }

        return pairs.AsReadOnly();
    }

    private static ChduSerialDeviceManagement CreateDefaultChduSerialDeviceManagement()
    {
        // create resolvers
#if WINDOWS
        var win32SerialMemoryInfoResolver = new Win32ChduModelSerialResolver();

        return new ChduSerialDeviceManagement(new List<IChduModelSerialResolver> { win32SerialMemoryInfoResolver });
#else
        // The model resolver reads the Windows device registry; elsewhere no resolver is available.
        return new ChduSerialDeviceManagement(new List<IChduModelSerialResolver>());
#endif
    }

    private static ChduStorageFactory CreateDefaultChduStorageFactory(ILoggerFactory loggerFactory)
    {
        // These are the serial settings used to read serial numbers from attached storage devices
        // when no factory is injected.
        return new ChduStorageFactory(new ChduStorageFactoryConfiguration
        {
            PrinterBaudrate = 9600,
            ResponseTimeout = TimeSpan.FromMilliseconds(1200)
        }, loggerFactory);
    }

    private sealed class ChduSerialDeviceQuery
    {
        public string? SerialPortName { get; set; }
        /// <summary>
        /// A null model means any model matches.
        /// </summary>
        public StorageModel? Model { get; set; } = null;
        public string? SerialNumber { get; set; }
    }

    private sealed class FindAttachableDeviceResult
    {
        public FindAttachableDeviceResult(IndexTableInfo indexTable, ChduSerialMemoryInfo storage)
        {
            IndexTable = indexTable;
            Storage = storage;
        }

        public IndexTableInfo IndexTable { get; }
        public ChduSerialMemoryInfo Storage { get; }
    }
}
