/*
 * Holds the plus-module settings in an older flat layout. Every value is nullable, so a key
 * missing from configuration stays null instead of taking a default. Unlike the newer settings
 * types, it applies no fallback values and implements no settings interface. Export/import
 * switches and worksheet names sit side by side on one object instead of in separate CSV and XLS
 * groups.
 */
using System;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.Plus.Configuration
{
    internal sealed class LegacyPluModuleSettingsDto
    {
        public bool? EnableExportToExcel { get; set; }

        [Obsolete]
        public bool? EnableExportToDBF { get; set; }

        public bool? EnableExportToCSV { get; set; }

        public bool? EnableImportFromExcel { get; set; }

        [Obsolete]
        public bool? EnableImportFromDBF { get; set; }

        public bool? EnableImportFromCSV { get; set; }

        public bool? EnableDeleteAll { get; set; }

        [Obsolete]
        public string? PluImportNameFormat { get; set; }

        [Obsolete]
        public string? PluImportDescriptionFormat { get; set; }

        [Obsolete]
        public string? DataDirectoryPath { get; set; }

        public string? XlsArticleCategoriesSheetName { get; set; }
        public string? XlsCompaniesSheetName { get; set; }
        public string? XlsPlusSheetName { get; set; }
        public string? XlsPrintersSheetName { get; set; }
        public string? XlsReceiptsSheetName { get; set; }
        public string? XlsStocksSheetName { get; set; }

        public string? DefaultStockName { get; set; }

        public bool? MatchByNameWhenPluCodeMissing { get; set; }

        /// <summary>
        /// The byte type here differs from the int that PlusModuleSettingsDto uses for the same
        /// setting.
        /// </summary>
        public byte? DefaultVatCategory { get; set; }

        public string? DefaultArticleCategoryLabel { get; set; }
        public string? DefaultUnit { get; set; }
        public PluType? DefaultPluType { get; set; }
    }
}
