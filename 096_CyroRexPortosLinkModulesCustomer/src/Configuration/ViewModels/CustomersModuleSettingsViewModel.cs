using System;
using Microsoft.Extensions.Configuration;
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Abstractions.Configuration.Forms;
using CyroRex.PrismWpfApp.Core.Validation;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using CyroRex.PrismWpfApp.Modules.PortosApi.Shared.ViewModels;

namespace CyroRex.Portos.Link.Modules.Customers.Configuration.ViewModels;

/// <summary>
/// Settings form of the customers module: whether the module is shown and which actions it offers.
/// </summary>
internal sealed class CustomersModuleSettingsViewModel :
    AuthRequiredAppSettingsSectionForm,
    ISupportLegacyMigrationAppSettingsForm
{
    /// <summary>
    /// Starts enabled, like the DTO's null fallback, so a legacy migration with no keys keeps every
    /// action on.
    /// </summary>
    private bool isModuleActive = true;
    private bool isExportToCsvEnabled = true;
    private bool isImportFromCsvEnabled = true;
    private bool isExportToExcelEnabled = true;
    private bool isImportFromExcelEnabled = true;
    private bool isDeleteAllEnabled = true;

    public CustomersModuleSettingsViewModel(IAuthManager authManager)
        : base(authManager, new CustomersModuleSettingsViewModelValidator())
    {
    }

    public bool IsModuleActive
    {
        get => isModuleActive;
        // Prism's SetProperty runs MarkAsDirty only when the value actually changes; setting the
        // same value leaves the form clean.
        set => SetProperty(ref isModuleActive, value, MarkAsDirty);
    }

    public bool IsExportToCsvEnabled
    {
        get => isExportToCsvEnabled;
        set => SetProperty(ref isExportToCsvEnabled, value, MarkAsDirty);
    }

    public bool IsImportFromCsvEnabled
    {
        get => isImportFromCsvEnabled;
        set => SetProperty(ref isImportFromCsvEnabled, value, MarkAsDirty);
    }

    public bool IsExportToExcelEnabled
    {
        get => isExportToExcelEnabled;
        set => SetProperty(ref isExportToExcelEnabled, value, MarkAsDirty);
    }

    public bool IsImportFromExcelEnabled
    {
        get => isImportFromExcelEnabled;
        set => SetProperty(ref isImportFromExcelEnabled, value, MarkAsDirty);
    }

    public bool IsDeleteAllEnabled
    {
        get => isDeleteAllEnabled;
        set => SetProperty(ref isDeleteAllEnabled, value, MarkAsDirty);
    }

    public override string SectionTitle => "Zákaznícke účty";

    public override void Prefill(IReadOnlyAppSettings appSettings)
    {
        if (appSettings is null) throw new ArgumentNullException(nameof(appSettings));

        // Values missing from the stored section arrive as true through the DTO's interface view.
        Prefill(appSettings.GetModuleSettings());
    }

    /// <summary>
    /// A DTO with every value null reads as all enabled, so factory settings mean every action is
    /// on.
    /// </summary>
    public override void ResetToFactorySettings() => Prefill(new CustomersModuleSettingsDto());

    private void Prefill(ICustomersModuleSettings moduleSettings)
    {
        // Each assignment goes through the property setter, so a prefilled value that differs
        // marks the form dirty.
        IsModuleActive = moduleSettings.IsActive;
        IsExportToCsvEnabled = moduleSettings.IsExportToCsvEnabled;
        IsImportFromCsvEnabled = moduleSettings.IsImportFromCsvEnabled;
        IsExportToExcelEnabled = moduleSettings.IsExportToExcelEnabled;
        IsImportFromExcelEnabled = moduleSettings.IsImportFromExcelEnabled;
        IsDeleteAllEnabled = moduleSettings.IsDeleteAllEnabled;
    }

    public override void BindTo(IAppSettingsPatch patch)
    {
        if (patch is null) throw new ArgumentNullException(nameof(patch));

        // Every flag is written as an explicit value, so after saving none of them falls back to
        // the default.
        patch.ReplaceModuleSettings("Customers", new CustomersModuleSettingsDto
        {
            IsActive = IsModuleActive,
            IsExportToCsvEnabled = IsExportToCsvEnabled,
            IsImportFromCsvEnabled = IsImportFromCsvEnabled,
            IsExportToExcelEnabled = IsExportToExcelEnabled,
            IsImportFromExcelEnabled = IsImportFromExcelEnabled,
            IsDeleteAllEnabled = IsDeleteAllEnabled,
        });
    }

    /// <summary>
    /// Reads the "Modules:Customers" section of the generation 1 settings; a missing key leaves the
    /// current value.
    /// </summary>
    void ISupportLegacyMigrationAppSettingsForm.BindFromLegacySettings(IConfiguration configuration)
    {
        // GetSection never returns null; a missing section behaves like one with no keys, leaving
        // every value as it is.
        var section = configuration.GetSection("Modules").GetSection("Customers");

        // A missing key gives null and keeps the current value; a present key overrides it.
        IsModuleActive = section.GetValue<bool?>("Active", null) ?? IsModuleActive;
        IsExportToCsvEnabled = section.GetValue<bool?>("EnableExportToCsv", null) ?? IsExportToCsvEnabled;
        IsImportFromCsvEnabled = section.GetValue<bool?>("EnableImportFromCsv", null) ?? IsImportFromCsvEnabled;
        IsExportToExcelEnabled = section.GetValue<bool?>("EnableExportToExcel", null) ?? IsExportToExcelEnabled;
        IsImportFromExcelEnabled = section.GetValue<bool?>("EnableImportFromExcel", null) ?? IsImportFromExcelEnabled;
        IsDeleteAllEnabled = section.GetValue<bool?>("EnableDeleteAll", null) ?? IsDeleteAllEnabled;
    }

    /// <summary>
    /// No rules: the form holds only switches.
    /// </summary>
    private sealed class CustomersModuleSettingsViewModelValidator : ValidatorBase<CustomersModuleSettingsViewModel>
    {
    }
}
