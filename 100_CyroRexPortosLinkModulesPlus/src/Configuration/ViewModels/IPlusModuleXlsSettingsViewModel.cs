/*
 * Editable XLS settings with separate import and export switches and a settable sheet name for
 * each of the seven sheet kinds.
 */
namespace CyroRex.Portos.Link.Modules.Plus.Configuration.ViewModels;

internal interface IPlusModuleXlsSettingsViewModel
{
	bool IsExportEnabled { get; set; }

	bool IsImportEnabled { get; set; }

	string ArticleCategoriesSheetName { get; set; }

	string CompaniesSheetName { get; set; }

	string PlusSheetName { get; set; }

	string OrderEndpointsSheetName { get; set; }

	string ReceiptsSheetName { get; set; }

	string StocksSheetName { get; set; }

	string VatsSheetName { get; set; }
}
