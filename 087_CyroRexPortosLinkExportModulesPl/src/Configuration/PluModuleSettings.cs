/*
 * Supplies the Plus module's settings. Each property reads one key from the inherited
 * moduleSettings and falls back to a hard-coded default when the key gives no usable value. The
 * properties are explicit interface implementations, so callers reach them only through
 * IPluModuleSettings or the DBF, XLS and CSV configuration interfaces it combines. One instance
 * can therefore serve the DBF, XLS and CSV code, with each seeing only its own slice. The class
 * stores no values of its own: every get calls GetAsOrDefault again.
 */
using CyroRex.Portos.Link.ExportModules.Plus.Csv.Configuration;
using CyroRex.Portos.Link.ExportModules.Plus.Xls.Factories;
using CyroRex.Portos.Link.Infrastructure;
using CyroRex.Portos.Link.Infrastructure.Services.Configuration;

namespace CyroRex.Portos.Link.ExportModules.Plus.Configuration
{
    public class PluModuleSettings : ModuleSettings, IPluModuleSettings
    {
        /// <summary>
        /// Passes "Plus" as the module name to the base constructor, together with the application
        /// settings the base uses for lookups.
        /// </summary>
        public PluModuleSettings(IAppSettings appSettings)
            : base("Plus", appSettings)
        {
        }

        /// <summary>
        /// The import and export switches default to enabled for Excel and CSV and disabled for
        /// DBF, so the DBF paths stay off unless a stored key turns them on.
        /// </summary>
        bool IPluModuleSettings.EnableExportToExcel
        {
            get { return moduleSettings.GetAsOrDefault("EnableExportToExcel", true); }
        }

        bool IPluModuleSettings.EnableExportToDBF
        {
            get { return moduleSettings.GetAsOrDefault("EnableExportToDBF", false); }
        }

        bool IPluModuleSettings.EnableExportToCSV
        {
            get { return moduleSettings.GetAsOrDefault("EnableExportToCSV", true); }
        }

        bool IPluModuleSettings.EnableImportFromExcel
        {
            get { return moduleSettings.GetAsOrDefault("EnableImportFromExcel", true); }
        }

        bool IPluModuleSettings.EnableImportFromDBF
        {
            get { return moduleSettings.GetAsOrDefault("EnableImportFromDBF", false); }
        }

        bool IPluModuleSettings.EnableImportFromCSV
        {
            get { return moduleSettings.GetAsOrDefault("EnableImportFromCSV", true); }
        }

        /// <summary>
        /// Delete-all defaults to enabled, so it has to be switched off explicitly by a stored key.
        /// </summary>
        bool IPluModuleSettings.EnableDeleteAll
        {
            get { return moduleSettings.GetAsOrDefault("EnableDeleteAll", true); }
        }

        /// <summary>
        /// The default is a format string with a single placeholder; which value fills index 1 is
        /// decided by the DBF code that consumes this setting.
        /// </summary>
        string IDbfStockContextRepositoryConfiguration.PluImportNameFormat
        {
            get { return moduleSettings.GetAsOrDefault("PluImportNameFormat", "{1}"); }
        }

        string IDbfStockContextRepositoryConfiguration.PluImportDescriptionFormat
        {
            get { return moduleSettings.GetAsOrDefault("PluImportDescriptionFormat", ""); }
        }

        string IDbfStockContextRepositoryConfiguration.DataDirectoryPath
        {
            get { return moduleSettings.GetAsOrDefault("DataDirectoryPath", @"C:\SMSHOP\data\"); }
        }

        /// <summary>
        /// Each workbook sheet name can be overridden by its own key, so a renamed sheet needs only
        /// a settings change rather than a code change.
        /// </summary>
        string IXlsStockContextRepositoryConfiguration.XlsArticleCategoriesSheetName
        {
            get { return moduleSettings.GetAsOrDefault("XlsArticleCategoriesSheetName", "TovaroveSkupiny"); }
        }

        string IXlsStockContextRepositoryConfiguration.XlsCompaniesSheetName
        {
            get { return moduleSettings.GetAsOrDefault("XlsCompaniesSheetName", "Partneri"); }
        }

        string IXlsStockContextRepositoryConfiguration.XlsPlusSheetName
        {
            get { return moduleSettings.GetAsOrDefault("XlsPlusSheetName", "Tovary"); }
        }

        string IXlsStockContextRepositoryConfiguration.XlsPrintersSheetName
        {
            get { return moduleSettings.GetAsOrDefault("XlsPrintersSheetName", "Tlaciarne"); }
        }

        string IXlsStockContextRepositoryConfiguration.XlsReceiptsSheetName
        {
            get { return moduleSettings.GetAsOrDefault("XlsReceiptsSheetName", "Receptury"); }
        }

        string IXlsStockContextRepositoryConfiguration.XlsStocksSheetName
        {
            get { return moduleSettings.GetAsOrDefault("XlsStocksSheetName", "Sklady"); }
        }

        string ICsvImportSettings.DefaultStockName
        {
            get { return moduleSettings.GetAsOrDefault("DefaultStockName", "S01"); }
        }

        bool ICsvImportSettings.MatchByNameWhenPluCodeMissing
        {
            get { return moduleSettings.GetAsOrDefault("MatchByNameWhenPluCodeMissing", true); }
        }

        /// <summary>
        /// The cast types the default as byte to match the property, instead of leaving it as the
        /// int literal 1.
        /// </summary>
        byte ICsvImportSettings.DefaultVatCategory
        {
            get { return moduleSettings.GetAsOrDefault("DefaultVatCategory", (byte)1); }
        }

        string ICsvImportSettings.DefaultArticleCategoryLabel
        {
            get { return moduleSettings.GetAsOrDefault("DefaultArticleCategoryLabel", "XXX"); }
        }

        string ICsvImportSettings.DefaultUnit
        {
            get { return moduleSettings.GetAsOrDefault("DefaultUnit", "ks"); }
        }

        mPOS.Core.Models.PluType ICsvImportSettings.DefaultPluType
        {
            // Default value is the enum's Unknown member; a stored value must parse as a PluType
            // member name or number.
            get { return moduleSettings.GetAsOrDefault("DefaultPluType", mPOS.Core.Models.PluType.Unknown); }
        }
    }

    /// <summary>
    /// Merges the DBF, XLS and CSV configuration contracts with the module's own enable switches,
    /// so one settings object satisfies all of them; it is internal while the implementing class is
    /// public.
    /// </summary>
    internal interface IPluModuleSettings : IModuleSettings, IDbfStockContextRepositoryConfiguration, IXlsStockContextRepositoryConfiguration, ICsvImportSettings
    {
        bool EnableExportToExcel { get; }

        bool EnableExportToDBF { get; }

        bool EnableExportToCSV { get; }

        bool EnableImportFromExcel { get; }

        bool EnableImportFromDBF { get; }

        bool EnableImportFromCSV { get; }

        bool EnableDeleteAll { get; }
    }
}
