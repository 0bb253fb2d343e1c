/*
 * Abstracts detecting, loading and backing up a legacy settings file; a file-based and a no-op
 * implementation exist.
 */
using Microsoft.Extensions.Configuration;

namespace CyroRex.PrismWpfApp.Modules.Configuration.LegacySettingsMigration
{
    internal interface ILegacySettingsMigrationService
    {
        bool IsMigrationPending();

        IConfiguration GetLegacyConfiguration();

        void BackupLegacyConfiguration();
    }
}
