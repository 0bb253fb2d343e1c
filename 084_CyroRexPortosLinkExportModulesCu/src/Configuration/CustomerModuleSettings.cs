/*
 * Supplies the customer module's configuration values. The constructor hands the section name
 * "Customers" and the app settings to the base ModuleSettings, and each property reads its key
 * through the inherited moduleSettings, passing a fixed fallback value.
 */
using CyroRex.Portos.Link.Infrastructure;
using CyroRex.Portos.Link.Infrastructure.Services.Configuration;

namespace CyroRex.Portos.Link.ExportModules.Customers.Configuration
{
    public class CustomerModuleSettings : ModuleSettings, ICustomerModuleSettings
    {
        public CustomerModuleSettings(IAppSettings appSettings) : base("Customers", appSettings)
        {
        }

        /// <summary>
        /// Expression-bodied, so GetAsOrDefault runs on every read and nothing is cached in this
        /// class.
        /// </summary>
        public string DataDirectoryPath => moduleSettings.GetAsOrDefault("DataDirectoryPath", @"C:\SMSHOP\data\");
        public bool EnableImportFromCsv => moduleSettings.GetAsOrDefault("EnableImportFromCsv", true);
        public bool EnableExportToCsv => moduleSettings.GetAsOrDefault("EnableExportToCsv", true);
        public bool EnableImportFromExcel => moduleSettings.GetAsOrDefault("EnableImportFromExcel", true);
        public bool EnableExportToExcel => moduleSettings.GetAsOrDefault("EnableExportToExcel", true);
        public bool EnableImportFromDBF => moduleSettings.GetAsOrDefault("EnableImportFromDBF", true);
        /// <summary>
        /// This is the only switch here whose fallback is false; every other flag falls back to
        /// true.
        /// </summary>
        public bool EnableExportToDBF => moduleSettings.GetAsOrDefault("EnableExportToDBF", false);
        public bool EnableDeleteAll => moduleSettings.GetAsOrDefault("EnableDeleteAll", true);
    }

    /// <summary>
    /// Lets callers depend on these switches and the data path without the concrete class.
    /// </summary>
    public interface ICustomerModuleSettings : IModuleSettings
    {
        string DataDirectoryPath { get; }
        bool EnableExportToCsv { get; }
        bool EnableImportFromCsv { get; }

        bool EnableExportToExcel { get; }
        bool EnableImportFromExcel { get; }

        bool EnableExportToDBF { get; }
        bool EnableImportFromDBF { get; }

        bool EnableDeleteAll { get; }
    }
}
