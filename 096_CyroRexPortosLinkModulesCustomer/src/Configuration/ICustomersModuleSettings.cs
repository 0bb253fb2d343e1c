namespace CyroRex.Portos.Link.Modules.Customers.Configuration
{
    /// <summary>
    /// The "Customers" section of the app settings: whether the module is shown and which of its
    /// actions are enabled.
    /// </summary>
    internal interface ICustomersModuleSettings
    {
        bool IsActive { get; }
        bool IsExportToCsvEnabled { get; }
        bool IsImportFromCsvEnabled { get; }
        bool IsExportToExcelEnabled { get; }
        bool IsImportFromExcelEnabled { get; }
        bool IsDeleteAllEnabled { get; }
    }
}
