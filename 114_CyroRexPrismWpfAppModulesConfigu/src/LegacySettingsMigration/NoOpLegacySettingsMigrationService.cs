/*
 * No-op implementation that always reports no pending migration; its backup and load methods throw
 * NotImplementedException if they are called.
 */
using Microsoft.Extensions.Configuration;
using System;

namespace CyroRex.PrismWpfApp.Modules.Configuration.LegacySettingsMigration
{
    internal sealed class NoOpLegacySettingsMigrationService : ILegacySettingsMigrationService
    {
        public bool IsMigrationPending()
        {
            return false;
        }

        public void BackupLegacyConfiguration()
        {
            throw new NotImplementedException();
        }

        public IConfiguration GetLegacyConfiguration()
        {
            throw new NotImplementedException();
        }
    }
}
