/*
 * Read-only view of the KrosOmega module configuration. The only writable member is the last sync
 * date. Save() is the member that hands changes on to the settings store.
 */
using System;
using CyroRex.Portos.Link.Infrastructure.Services.Configuration;

namespace CyroRex.Portos.Link.ExportModules.KrosOmega.Configuration
{
    public interface IKrosOmegaModuleSettings : IModuleSettings
    {
        string ExportFilePath { get; }

        string DatabaseConnectionString { get; }

        string KrosStockName { get; }

        string KrosStockCode { get; }

        string LocalStockName { get; }

        byte HigherVATRateCategory { get; }

        byte LowerVATRateCategory { get; }

        byte ZeroVATRateCategory { get; }

        /// <summary>
        /// The only settable member, so the sync flow can record when it last ran. Call Save()
        /// afterwards for the value to be passed to the store.
        /// </summary>
        DateTime? LastSyncDate { get; set; }

        DateTime? SynchronizeFrom { get; }

        int SyncTresholdInDays { get; }

        void Save();
    }
}
