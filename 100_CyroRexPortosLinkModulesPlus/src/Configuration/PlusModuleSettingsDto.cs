/*
 * Holds the plus-module settings as nullable properties that mirror configuration, and presents
 * them through IPlusModuleSettings with a constant fallback for every value left null. The
 * explicit interface members resolve the fallback on each read, so the public setters keep the raw
 * configured state while consumers see only complete values. The nested CSV and XLS groups are
 * returned as they are and apply their own fallbacks.
 */
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.Plus.Configuration
{
    internal sealed class PlusModuleSettingsDto : IPlusModuleSettings
    {
        public const bool IsActiveFallbackValue = true;
        public const bool IsDeleteAllEnabledFallbackValue = true;
        public const string DefaultStockNameFallbackValue = "S01";
        public const bool MatchByNameWhenPluCodeMissingFallbackValue = true;
        public const int DefaultVatCategoryFallbackValue = 1;
        public const string DefaultArticleCategoryLabelFallbackValue = "XXX";
        public const string DefaultUnitFallbackValue = "ks";
        public const PluType DefaultPluTypeFallbackValue = PluType.StockItem;

        public bool? IsActive { get; set; }
        public bool? IsDeleteAllEnabled { get; set; }
        public string? DefaultStockName { get; set; }
        public bool? MatchByNameWhenPluCodeMissing { get; set; }
        public int? DefaultVatCategory { get; set; }
        public string? DefaultArticleCategoryLabel { get; set; }
        public string? DefaultUnit { get; set; }
        public PluType? DefaultPluType { get; set; }

        /// <summary>
        /// Both groups start as empty instances, so the interface does not hand out null when
        /// configuration omits the section.
        /// </summary>
        public PlusModuleCsvSettingsDto Csv { get; set; } = new PlusModuleCsvSettingsDto();
        public PlusModuleXlsSettingsDto Xls { get; set; } = new PlusModuleXlsSettingsDto();

        bool IPlusModuleSettings.IsActive => IsActive ?? IsActiveFallbackValue;
        IPlusModuleCsvSettings IPlusModuleSettings.Csv => Csv;
        IPlusModuleXlsSettings IPlusModuleSettings.Xls => Xls;
        bool IPlusModuleSettings.IsDeleteAllEnabled => IsDeleteAllEnabled ?? IsDeleteAllEnabledFallbackValue;
        string IPlusModuleSettings.DefaultStockName => DefaultStockName ?? DefaultStockNameFallbackValue;
        bool IPlusModuleSettings.MatchByNameWhenPluCodeMissing => MatchByNameWhenPluCodeMissing ?? MatchByNameWhenPluCodeMissingFallbackValue;
        /// <summary>
        /// A configured number is used only when VatCategory.IsValid accepts it. Otherwise,
        /// including when it is null, the fallback 1 is cast instead; for example, a configured 9
        /// that IsValid rejects yields category 1.
        /// </summary>
        VatCategory IPlusModuleSettings.DefaultVatCategory => DefaultVatCategory.HasValue && VatCategory.IsValid(DefaultVatCategory.Value) ? (VatCategory)DefaultVatCategory.Value : (VatCategory)DefaultVatCategoryFallbackValue;
        string IPlusModuleSettings.DefaultArticleCategoryLabel => DefaultArticleCategoryLabel ?? DefaultArticleCategoryLabelFallbackValue;
        string IPlusModuleSettings.DefaultUnit => DefaultUnit ?? DefaultUnitFallbackValue;
        PluType IPlusModuleSettings.DefaultPluType => DefaultPluType ?? DefaultPluTypeFallbackValue;
    }
}
