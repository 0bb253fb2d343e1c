/*
 * Read-only settings for the module: an active switch, nested CSV and XLS settings, a delete-all
 * switch, a name-matching fallback, and defaults for stock name, VAT category, article category
 * label, unit and PluType.
 */
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.Plus.Configuration;

internal interface IPlusModuleSettings
{
    bool IsActive { get; }

    IPlusModuleCsvSettings Csv { get; }

    IPlusModuleXlsSettings Xls { get; }

    bool IsDeleteAllEnabled { get; }

    string DefaultStockName { get; }

    bool MatchByNameWhenPluCodeMissing { get; }

    VatCategory DefaultVatCategory { get; }

    string DefaultArticleCategoryLabel { get; }

    string DefaultUnit { get; }
    
    PluType DefaultPluType { get; }
}
