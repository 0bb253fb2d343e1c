/*
 * Reads the KrosOmega module's values from the "KrosOmega" section of the application settings,
 * which the base ModuleSettings exposes through moduleSettings. Plain values are fetched by key on
 * every property read. Nothing is cached, so a change in the store shows up on the next read. The
 * export path and the sync threshold fall back to built-in defaults when their keys are missing.
 * The two dates are kept as invariant-culture strings and parsed on read. The LastSyncDate setter
 * only calls moduleSettings.Set. Save() must follow for the change to reach moduleSettings.Save.
 */
using System;
using System.Globalization;
using CyroRex.Portos.Link.Infrastructure;
using CyroRex.Portos.Link.Infrastructure.Services.Configuration;

namespace CyroRex.Portos.Link.ExportModules.KrosOmega.Configuration
{
    public class KrosOmegaModuleSettings : ModuleSettings, IKrosOmegaModuleSettings
    {
        /// <summary>
        /// Used when "SyncTresholdInDays" is absent or null.
        /// </summary>
        private const int DefaultSyncTresholdInDays = 5;

        public KrosOmegaModuleSettings(IAppSettings appSettings) : base("KrosOmega", appSettings)
        {
        }

        /// <summary>
        /// When the key is missing, this path is used.
        /// </summary>
        public string ExportFilePath => moduleSettings.GetAsOrDefault("ExportFilePath", @"C:\OmegaAutoImport\import.txt");

        public string DatabaseConnectionString => moduleSettings.GetAs<string>("DatabaseConnectionString");

        public string KrosStockName => moduleSettings.GetAs<string>("KrosStockName");

        public string KrosStockCode => moduleSettings.GetAs<string>("KrosStockCode");

        public string LocalStockName => moduleSettings.GetAs<string>("LocalStockName");

        public byte HigherVATRateCategory => moduleSettings.GetAs<byte>("HigherVATRateCategory");

        public byte LowerVATRateCategory => moduleSettings.GetAs<byte>("LowerVATRateCategory");

        public byte ZeroVATRateCategory => moduleSettings.GetAs<byte>("ZeroVATRateCategory");

        public DateTime? LastSyncDate
        {
            get
            {
                // An absent or empty value means there has been no sync yet, so the getter returns
                // null rather than failing in DateTime.Parse.
                var value = moduleSettings.GetAsOrDefault<string>("LastSyncDate");

                if (string.IsNullOrEmpty(value)) { return null; }

                // Invariant culture matches the setter's format, so the value round-trips whatever
                // the machine culture is. Text in any other format makes Parse throw
                // FormatException.
                return DateTime.Parse(value, CultureInfo.InvariantCulture);
            }
            set
            {
                // Setting null stores null, which the getter reads back as null.
                var valueStr = value?.ToString(CultureInfo.InvariantCulture);
                moduleSettings.Set("LastSyncDate", valueStr);
            }
        }

        public DateTime? SynchronizeFrom
        {
            get
            {
                var value = moduleSettings.GetAsOrDefault<string>("SynchronizeFrom");

                if (string.IsNullOrEmpty(value)) { return null; }

                return DateTime.Parse(value, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// A missing or null value gives 5.
        /// </summary>
        public int SyncTresholdInDays => moduleSettings.GetAsOrDefault<int?>("SyncTresholdInDays") ?? DefaultSyncTresholdInDays;

        public void Save()
        {
            moduleSettings.Save();
        }
    }
}
