/*
 * Holds the Excel-related settings: nullable export and import switches and the worksheet name
 * used for each kind of data, as read from configuration. Through IPlusModuleXlsSettings, every
 * null switch resolves to true and every null sheet name to its constant fallback, so callers
 * always receive a name to look up. Only null triggers a fallback; an empty string is passed
 * through unchanged.
 */
namespace CyroRex.Portos.Link.Modules.Plus.Configuration
{
    internal sealed class PlusModuleXlsSettingsDto : IPlusModuleXlsSettings
    {
        public const bool IsExportEnabledFallbackValue = true;
        public const bool IsImportEnabledFallbackValue = true;

        public const string ArticleCategoriesSheetNameFallbackValue = "TovaroveSkupiny";
        public const string CompaniesSheetNameFallbackValue = "Partneri";
        public const string OrderEndpointsSheetNameFallbackValue = "Tlaciarne";
        public const string PlusSheetNameFallbackValue = "Tovary";
        public const string ReceiptsSheetNameFallbackValue = "Receptury";
        public const string StocksSheetNameFallbackValue = "Sklady";
        public const string VatsSheetNameFallbackValue = "Triedy_DPH";

        public bool? IsExportEnabled { get; set; }
        public bool? IsImportEnabled { get; set; }

        /// <summary>
        /// Each sheet-name property pairs with the fallback constant of the same stem, so adding a
        /// sheet needs a property, a constant and an interface member.
        /// </summary>
        public string? ArticleCategoriesSheetName { get; set; }
        public string? CompaniesSheetName { get; set; }
        public string? PlusSheetName { get; set; }
        public string? OrderEndpointsSheetName { get; set; }
        public string? ReceiptsSheetName { get; set; }
        public string? StocksSheetName { get; set; }
        public string? VatsSheetName { get; set; }

        /// <summary>
        /// Because ?? is used, an explicit false in configuration is kept, and only an absent value
        /// becomes true.
        /// </summary>
        bool IPlusModuleXlsSettings.IsExportEnabled => IsExportEnabled ?? IsExportEnabledFallbackValue;
        bool IPlusModuleXlsSettings.IsImportEnabled => IsImportEnabled ?? IsImportEnabledFallbackValue;

        string IPlusModuleXlsSettings.ArticleCategoriesSheetName => ArticleCategoriesSheetName ?? ArticleCategoriesSheetNameFallbackValue;
        string IPlusModuleXlsSettings.CompaniesSheetName => CompaniesSheetName ?? CompaniesSheetNameFallbackValue;
        string IPlusModuleXlsSettings.PlusSheetName => PlusSheetName ?? PlusSheetNameFallbackValue;
        string IPlusModuleXlsSettings.OrderEndpointsSheetName => OrderEndpointsSheetName ?? OrderEndpointsSheetNameFallbackValue;
        string IPlusModuleXlsSettings.ReceiptsSheetName => ReceiptsSheetName ?? ReceiptsSheetNameFallbackValue;
        string IPlusModuleXlsSettings.StocksSheetName => StocksSheetName ?? StocksSheetNameFallbackValue;
        string IPlusModuleXlsSettings.VatsSheetName => VatsSheetName ?? VatsSheetNameFallbackValue;
    }
}
