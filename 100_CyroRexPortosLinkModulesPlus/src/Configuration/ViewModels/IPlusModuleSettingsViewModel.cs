/*
 * Editable module settings for a settings screen, with the same set of values as the read-only
 * module settings but with setters, and with editable CSV and XLS sections.
 */
using CyroRex.Portos.Core.Models;
using CyroRex.PrismWpfApp.Core.Controls;

namespace CyroRex.Portos.Link.Modules.Plus.Configuration.ViewModels;

internal interface IPlusModuleSettingsViewModel
{
	bool IsModuleActive { get; set; }

	IPlusModuleCsvSettingsViewModel Csv { get; }

	IPlusModuleXlsSettingsViewModel Xls { get; }

	bool IsDeleteAllEnabled { get; set; }

	string DefaultStockName { get; set; }

	bool MatchByNameWhenPluCodeMissing { get; set; }

	VatCategory DefaultVatCategory { get; set; }

	/// <summary>
	/// Choices for a combo box; the selected choice's value is held in DefaultVatCategory.
	/// </summary>
	IReadOnlyList<ComboBoxOption<VatCategory>> VatCategoryOptions { get; }

	string DefaultArticleCategoryLabel { get; set; }

	string DefaultUnit { get; set; }

	PluType DefaultPluType { get; set; }

	/// <summary>
	/// Choices for a combo box; the selected choice's value is held in DefaultPluType.
	/// </summary>
	IReadOnlyList<ComboBoxOption<PluType>> PluTypeOptions { get; }
}
