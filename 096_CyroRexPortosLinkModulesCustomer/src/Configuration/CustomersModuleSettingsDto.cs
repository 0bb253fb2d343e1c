namespace CyroRex.Portos.Link.Modules.Customers.Configuration
{
    /// <summary>
    /// The settings as stored; a missing value falls back to enabled.
    /// </summary>
    internal sealed class CustomersModuleSettingsDto : ICustomersModuleSettings
    {
        /// <summary>
        /// Nullable so that a key absent from the stored settings stays distinguishable from an
        /// explicit false.
        /// </summary>
        public bool? IsActive { get; set; }
        public bool? IsExportToCsvEnabled { get; set; }
        public bool? IsImportFromCsvEnabled { get; set; }
        public bool? IsExportToExcelEnabled { get; set; }
        public bool? IsImportFromExcelEnabled { get; set; }
        public bool? IsDeleteAllEnabled { get; set; }

        /// <summary>
        /// The interface view turns null into true, so a new, empty instance reads as everything
        /// enabled.
        /// </summary>
        bool ICustomersModuleSettings.IsActive => IsActive ?? true;
        bool ICustomersModuleSettings.IsExportToCsvEnabled => IsExportToCsvEnabled ?? true;
        bool ICustomersModuleSettings.IsImportFromCsvEnabled => IsImportFromCsvEnabled ?? true;
        bool ICustomersModuleSettings.IsExportToExcelEnabled => IsExportToExcelEnabled ?? true;
        bool ICustomersModuleSettings.IsImportFromExcelEnabled => IsImportFromExcelEnabled ?? true;
        bool ICustomersModuleSettings.IsDeleteAllEnabled => IsDeleteAllEnabled ?? true;
    }
}
