/*
 * Handles a legacy settings file whose path, backup path and format come from the injected
 * options. A migration counts as pending only when the file exists and can be opened for both
 * reading and writing. The file can then be loaded as a configuration in JSON or YAML form and
 * finally moved to the backup path.
 */
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.Json;
using NetEscapades.Configuration.Yaml;
using System;
using System.IO;

namespace CyroRex.PrismWpfApp.Modules.Configuration.LegacySettingsMigration
{
    internal sealed class LegacySettingsMigrationService : ILegacySettingsMigrationService
    {
        private readonly LegacySettingsMigrationOptions options;

        public LegacySettingsMigrationService(
            LegacySettingsMigrationOptions migrationOptions)
        {
            this.options = migrationOptions;
        }

        public bool IsMigrationPending()
        {
            var legacyConfigFilePath = options.FilePath;

            if (File.Exists(legacyConfigFilePath) == false)
            {
                return false;
            }

            // Opening with read-write access tests whether the file is actually usable; a lock
            // held elsewhere (IOException) or missing rights make the check report false instead
            // of throwing.
            try
            {
                // Note: We do not need to check the access rights because there can be lock on the file.
                //       Inital vs User configurartion files may be different.
                // https://stackoverflow.com/a/37791362/637356
                using var fs = new FileStream(legacyConfigFilePath, FileMode.Open, FileAccess.ReadWrite);
                return fs.CanRead && fs.CanWrite;
            }
            catch (IOException)
            {
                return false;
            }
            catch (UnauthorizedAccessException)
            {
                return false;
            }
        }

        public IConfiguration GetLegacyConfiguration()
        {
            var legacyConfigFilePath = options.FilePath;
            var configBuilder = new ConfigurationBuilder();

            switch (options.ContentFormat)
            {
                case SettingsFileContentFormat.Json:
                    // With optional set to false, Build throws when the file is missing instead of
                    // returning an empty configuration.
                    configBuilder.AddJsonFile(legacyConfigFilePath, optional: false);
                    break;
                case SettingsFileContentFormat.Yaml:
                    configBuilder.AddYamlFile(legacyConfigFilePath, optional: false);
                    break;
                default:
                    // Any format value other than the two known ones fails here.
                    throw new NotImplementedException();
            }

            return configBuilder.Build();
        }

        public void BackupLegacyConfiguration()
        {
            var legacyConfigFilePath = options.FilePath;
            var backupConfigFilePath = options.BackupFilePath;
            // overwrite: true replaces an earlier backup; once the file is moved,
            // IsMigrationPending returns false because the legacy path no longer exists.
            File.Move(legacyConfigFilePath, backupConfigFilePath, overwrite: true);
        }
    }
}
