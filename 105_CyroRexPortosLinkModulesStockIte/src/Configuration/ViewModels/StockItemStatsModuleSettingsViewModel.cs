/*
 * Settings form section that lets the user switch the stock item stats module on or off. Prefill
 * reads the stored module settings, and ResetToFactorySettings reuses the DTO fallback. BindTo
 * writes the flag back into the settings patch as a new DTO. Legacy configuration can also seed
 * the flag through the migration interface. The validator attached in the constructor defines no
 * rules.
 */
using System;
using Microsoft.Extensions.Configuration;
using CyroRex.Portos.Link.Modules.StockItemStats.Configuration.Models;
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Abstractions.Configuration.Forms;
using CyroRex.PrismWpfApp.Core.Validation;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using CyroRex.PrismWpfApp.Modules.PortosApi.Shared.ViewModels;

namespace CyroRex.Portos.Link.Modules.StockItemStats.Configuration.ViewModels;

internal sealed class StockItemStatsModuleSettingsViewModel : AuthRequiredAppSettingsSectionForm, IStockItemStatsModuleSettingsViewModel, ISupportLegacyMigrationAppSettingsForm
{
	private bool isModuleActive;

	public StockItemStatsModuleSettingsViewModel(IAuthManager authManager)
		: base(authManager, new StockItemStatsModuleSettingsViewModelValidator())
	{
		// Matches the DTO fallback, so a form that is never prefilled shows the module as active.
		isModuleActive = true;
	}

	public bool IsModuleActive
	{
		get => isModuleActive;
		// MarkAsDirty is passed as the change callback, so editing the flag marks the section as
		// changed.
		set => SetProperty(ref isModuleActive, value, MarkAsDirty);
	}

	public override string SectionTitle => "Pohyby na skladovej karte";

	public override void Prefill(IReadOnlyAppSettings appSettings)
	{
		if (appSettings is null)
		{
			throw new ArgumentNullException(nameof(appSettings));
		}

		var moduleSettings = appSettings.GetModuleSettings();
		Prefill(moduleSettings);
	}

	public override void ResetToFactorySettings()
	{
		// A fresh DTO has IsActive set to null, so the interface getter yields the fallback value
		// true.
		Prefill(new StockItemStatsModuleSettingsDto());
	}

	private void Prefill(IStockItemStatsModuleSettings moduleSettings)
	{
		IsModuleActive = moduleSettings.IsActive;
	}

	public override void BindTo(IAppSettingsPatch patch)
	{
		if (patch is null)
		{
			throw new ArgumentNullException(nameof(patch));
		}

		var moduleSettings = new StockItemStatsModuleSettingsDto
		{
			IsActive = IsModuleActive
		};

		// Writes under the section name "StockItemStats", replacing that module's entry in the
		// patch.
		patch.ReplaceModuleSettings(Constants.ConfigurationSectionName, moduleSettings);
	}

	void ISupportLegacyMigrationAppSettingsForm.BindFromLegacySettings(IConfiguration configuration)
	{
		// Reads Modules:StockItemStats:IsActive as a nullable bool. When the key is absent, the
		// check below leaves the form's current value in place.
		var isActive
			= configuration.GetSection("Modules")
				.GetSection("StockItemStats")
				.GetValue<bool?>("IsActive");

		if (isActive.HasValue)
		{
			IsModuleActive = isActive.Value;
		}
	}

	#region Validation

	private class StockItemStatsModuleSettingsViewModelValidator : ValidatorBase<StockItemStatsModuleSettingsViewModel>
	{
	}

	#endregion Validation
}
