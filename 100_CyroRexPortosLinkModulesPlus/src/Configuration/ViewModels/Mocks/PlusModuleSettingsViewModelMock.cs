/*
 * Provides a fixed implementation of IPlusModuleSettingsViewModel whose auto-properties start with
 * preset values. Its Csv and Xls children are private nested classes with their own presets.
 * Nothing here validates, marks dirty or reads stored settings; every value is simply whatever was
 * last assigned.
 */
using System.Collections.Generic;
using CyroRex.PrismWpfApp.Core.Controls;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.Plus.Configuration.ViewModels.Mocks;

internal sealed class PlusModuleSettingsViewModelMock : IPlusModuleSettingsViewModel
{
    public IPlusModuleCsvSettingsViewModel Csv { get; set; } = new PlusModuleCsvSettingsViewModelMock();

    public IPlusModuleXlsSettingsViewModel Xls { get; set; } = new PlusModuleXlsSettingsViewModelMock();

    public bool IsModuleActive { get; set; } = true;

    public bool IsDeleteAllEnabled { get; set; } = true;

    public string DefaultStockName { get; set; } = "S01";

    public bool MatchByNameWhenPluCodeMissing { get; set; } = true;

    /// <summary>
    /// Casts the raw number 1, the same default that PlusModuleSettingsViewModel assigns in its
    /// constructor.
    /// </summary>
    public VatCategory DefaultVatCategory { get; set; } = (VatCategory)1;

    public IReadOnlyList<ComboBoxOption<VatCategory>> VatCategoryOptions { get; }

    public string DefaultArticleCategoryLabel { get; set; } = "XXX";

    public string DefaultUnit { get; set; } = "ks";

    public PluType DefaultPluType { get; set; } = PluType.StockItem;

    public IReadOnlyList<ComboBoxOption<PluType>> PluTypeOptions { get; }

    /// <summary>
    /// Both flags start true, as in the real CSV view model.
    /// </summary>
    private sealed class PlusModuleCsvSettingsViewModelMock : IPlusModuleCsvSettingsViewModel
    {
        public bool IsExportEnabled { get; set; } = true;

        public bool IsImportEnabled { get; set; } = true;
    }

    private sealed class PlusModuleXlsSettingsViewModelMock : IPlusModuleXlsSettingsViewModel
    {
        public bool IsExportEnabled { get; set; } = true;

        public bool IsImportEnabled { get; set; } = true;

        /// <summary>
        /// These sheet-name literals are set independently of the constructor defaults in
        /// PlusModuleXlsSettingsViewModel, so changing one set does not change the other.
        /// </summary>
        public string ArticleCategoriesSheetName { get; set; } = "article_categories";

        public string CompaniesSheetName { get; set; } = "companies";

        public string OrderEndpointsSheetName { get; set; } = "order_endpoints";

        public string PlusSheetName { get; set; } = "plus";

        public string ReceiptsSheetName { get; set; } = "receipts";

        public string StocksSheetName { get; set; } = "stocks";

        public string VatsSheetName { get; set; } = "triedy_DPH";
    }
}
