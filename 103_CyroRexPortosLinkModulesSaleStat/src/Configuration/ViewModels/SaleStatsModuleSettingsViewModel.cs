/*
 * Settings form that edits whether the sale statistics module is active. Prefill reads the module
 * settings from app settings and copies their resolved IsActive. ResetToFactorySettings copies it
 * from a fresh DTO instead. BindTo writes the current flag into a patch under the module's section
 * name. Legacy migration reads Modules, then the section, then IsActive from raw configuration,
 * and changes the flag only when a value is found. Every change passes MarkAsDirty to SetProperty.
 */
using Microsoft.Extensions.Configuration;
using CyroRex.Portos.Link.Modules.SaleStats.Configuration.Models;
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Abstractions.Configuration.Forms;
using CyroRex.PrismWpfApp.Core.Validation;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using CyroRex.PrismWpfApp.Modules.PortosApi.Shared.ViewModels;
using System;

namespace CyroRex.Portos.Link.Modules.SaleStats.Configuration.ViewModels;

internal sealed class SaleStatsModuleSettingsViewModel :
    AuthRequiredAppSettingsSectionForm,
    ISaleStatsModuleSettingsViewModel,
    ISupportLegacyMigrationAppSettingsForm
{
    /// <summary>
    /// Starts true, matching the DTO fallback, so an unfilled form agrees with unset stored
    /// settings.
    /// </summary>
    private bool isModuleActive = true;

    public SaleStatsModuleSettingsViewModel(
        IAuthManager authManager)
        : base(authManager, new SaleStatsModuleSettingsViewModelValidator())
    {
    }

    public bool IsModuleActive
    {
        get => isModuleActive;
        set => SetProperty(ref isModuleActive, value, MarkAsDirty);
    }
    public override string SectionTitle => Constants.ModuleTitle;
    public override void Prefill(IReadOnlyAppSettings appSettings)
    {
        if (appSettings is null) throw new ArgumentNullException(nameof(appSettings));

        var moduleSettings = appSettings.GetModuleSettings();

        Prefill(moduleSettings);
    }
    public override void ResetToFactorySettings()
    {
        // A new DTO has IsActive null, so the interface view yields IsActiveFallbackValue, which
        // is true.
        Prefill(new SaleStatsModuleSettingsDto());
    }

    private void Prefill(ISaleStatsModuleSettings moduleSettings)
    {
        IsModuleActive = moduleSettings.IsActive;
    }

    public override void BindTo(IAppSettingsPatch patch)
    {
        if (patch is null) throw new ArgumentNullException(nameof(patch));

        var moduleSettings = new SaleStatsModuleSettingsDto
        {
            IsActive = IsModuleActive
        };

        patch.ReplaceModuleSettings(Constants.ConfigurationSectionName, moduleSettings);
    }

    void ISupportLegacyMigrationAppSettingsForm.BindFromLegacySettings(IConfiguration configuration)
    {
        var saleSettingsSection = configuration
            .GetSection("Modules")
            .GetSection(Constants.ConfigurationSectionName);

        // A null default tells a missing key apart from an explicit false; when the key is
        // missing, the current flag is kept.
        var isModuleActive = saleSettingsSection.GetValue<bool?>("IsActive", null);
        if (isModuleActive.HasValue)
        {
            IsModuleActive = isModuleActive.Value;
        }
    }

    private class SaleStatsModuleSettingsViewModelValidator :
        ValidatorBase<SaleStatsModuleSettingsViewModel>
    {
    }
}
