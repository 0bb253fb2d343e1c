/*
 * Backs the Plus module's settings form, which has eight top-level values plus two child view
 * models for CSV and Excel options. Prefill loads stored settings into the form through the
 * property setters. BindTo assembles a PlusModuleSettingsDto from the form and its children and
 * hands it to a settings patch. ResetToFactorySettings reuses Prefill with a fresh DTO, and
 * BindFromLegacySettings overlays values found in an older configuration layout onto whatever the
 * form already holds. A nested validator checks the children's error state only while the module
 * is active, and it also checks the text defaults.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using FluentValidation;
using Microsoft.Extensions.Configuration;
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Abstractions.Configuration.Forms;
using CyroRex.PrismWpfApp.Core.Controls;
using CyroRex.PrismWpfApp.Core.Validation;
using CyroRex.PrismWpfApp.Modules.PortosApi.Abstractions.Authentication;
using CyroRex.PrismWpfApp.Modules.PortosApi.Shared.ViewModels;
using CyroRex.Portos.Core.Models;
using CyroRex.Portos.Link.Shared.Converters;

namespace CyroRex.Portos.Link.Modules.Plus.Configuration.ViewModels;

internal sealed class PlusModuleSettingsViewModel :
    AuthRequiredAppSettingsSectionForm,
    IPlusModuleSettingsViewModel,
    ISupportLegacyMigrationAppSettingsForm
{
    private bool isModuleActive;
    private bool isDeleteAllEnabled;
    private string defaultStockName;
    private bool matchByNameWhenPluCodeMissing;
    private VatCategory defaultVatCategory;
    private string defaultArticleCategoryLabel;
    private string defaultUnit;
    private PluType defaultPluType;

    /// <summary>
    /// Seeds every field with the same defaults the mock uses and builds the two fixed option lists
    /// once. It then attaches the injected children. A null Csv throws before Xls is even checked.
    /// </summary>
    public PlusModuleSettingsViewModel(
        IAuthManager authManager,
        PlusModuleCsvSettingsViewModel csvSettingsViewModel,
        PlusModuleXlsSettingsViewModel xlsSettingsViewModel)
        : base(authManager, new PlusModuleSettingsViewModelValidator())
    {
        this.isModuleActive = true;
        this.isDeleteAllEnabled = true;
        this.defaultStockName = "S01";
        this.matchByNameWhenPluCodeMissing = true;
        this.defaultVatCategory = (VatCategory)1;
        // Options cover the numbers 1 through 5, each labelled with its own digits; for example, i
        // = 3 yields an option holding (VatCategory)3 with the text "3". The default of 1 set
        // above is the first entry.
        this.VatCategoryOptions = Enumerable.Range(1, 5)
            .Select(i => new ComboBoxOption<VatCategory>((VatCategory)i, i.ToString()))
            .ToList();
        this.defaultArticleCategoryLabel = "XXX";
        this.defaultUnit = "ks";
        this.defaultPluType = PluType.StockItem;
        // Builds one option per declared PluType value, in the order Enum.GetValues returns them
        // (ascending underlying value), each labelled by PluTypeDescriptionConverter.
        this.PluTypeOptions = Enum.GetValues(typeof(PluType))
            .Cast<PluType>()
            .Select(i => new ComboBoxOption<PluType>(i, PluTypeDescriptionConverter.Convert(i)))
            .ToArray();
        this.Csv = csvSettingsViewModel ?? throw new ArgumentNullException(nameof(csvSettingsViewModel));
        // The children's setters pass no MarkAsDirty. Each child is therefore handed to
        // ValidateOnChange under its property name and to MarkAsDirtyOnPropertyChange. The
        // validator's Csv and Xls rules depend on the children's HasErrors.
        ValidateOnChange(this.Csv, nameof(this.Csv));
        MarkAsDirtyOnPropertyChange(this.Csv);
        this.Xls = xlsSettingsViewModel ?? throw new ArgumentNullException(nameof(xlsSettingsViewModel));
        ValidateOnChange(this.Xls, nameof(this.Xls));
        MarkAsDirtyOnPropertyChange(this.Xls);
    }

    public bool IsModuleActive
    {
        get => this.isModuleActive;
        // Every setting of this form passes MarkAsDirty to SetProperty.
        set => this.SetProperty(ref this.isModuleActive, value, MarkAsDirty);
    }

    public bool IsDeleteAllEnabled
    {
        get => this.isDeleteAllEnabled;
        set => this.SetProperty(ref this.isDeleteAllEnabled, value, MarkAsDirty);
    }

    public string DefaultStockName
    {
        get => this.defaultStockName;
        set => this.SetProperty(ref this.defaultStockName, value, MarkAsDirty);
    }

    public bool MatchByNameWhenPluCodeMissing
    {
        get => this.matchByNameWhenPluCodeMissing;
        set => this.SetProperty(ref this.matchByNameWhenPluCodeMissing, value, MarkAsDirty);
    }

    public VatCategory DefaultVatCategory
    {
        get => this.defaultVatCategory;
        set => this.SetProperty(ref this.defaultVatCategory, value, MarkAsDirty);
    }

    public IReadOnlyList<ComboBoxOption<VatCategory>> VatCategoryOptions { get; }

    public string DefaultArticleCategoryLabel
    {
        get => this.defaultArticleCategoryLabel;
        set => this.SetProperty(ref this.defaultArticleCategoryLabel, value, MarkAsDirty);
    }

    public string DefaultUnit
    {
        get => this.defaultUnit;
        set => this.SetProperty(ref this.defaultUnit, value, MarkAsDirty);
    }

    public PluType DefaultPluType
    {
        get => this.defaultPluType;
        set => this.SetProperty(ref this.defaultPluType, value, MarkAsDirty);
    }

    public IReadOnlyList<ComboBoxOption<PluType>> PluTypeOptions { get; }

    /// <summary>
    /// Same text as Constants.ModuleTitle, written as its own literal.
    /// </summary>
    public override string SectionTitle => "Tovar";

    /// <summary>
    /// Exposed as the concrete types so this form can call their internal Prefill and BindTo; the
    /// explicit interface members below return the same instances typed as interfaces.
    /// </summary>
    public PlusModuleCsvSettingsViewModel Csv { get; }

    public PlusModuleXlsSettingsViewModel Xls { get; }

    IPlusModuleCsvSettingsViewModel IPlusModuleSettingsViewModel.Csv => this.Csv;

    IPlusModuleXlsSettingsViewModel IPlusModuleSettingsViewModel.Xls => this.Xls;

    /// <summary>
    /// GetModuleSettings yields the IPlusModuleSettings that the private overload consumes; a null
    /// appSettings throws before it is called.
    /// </summary>
    public override void Prefill(IReadOnlyAppSettings appSettings)
    {
        ArgumentNullException.ThrowIfNull(appSettings);

        var settings = appSettings.GetModuleSettings();

        this.Prefill(settings);
    }

    /// <summary>
    /// Assigns through the public setters rather than the fields, so each value goes through
    /// SetProperty with MarkAsDirty. The children are filled last from settings.Csv and
    /// settings.Xls, and their Prefill throws if either is null.
    /// </summary>
    private void Prefill(IPlusModuleSettings settings)
    {
        this.IsModuleActive = settings.IsActive;
        this.IsDeleteAllEnabled = settings.IsDeleteAllEnabled;
        this.DefaultStockName = settings.DefaultStockName;
        this.MatchByNameWhenPluCodeMissing = settings.MatchByNameWhenPluCodeMissing;
        this.DefaultVatCategory = settings.DefaultVatCategory;
        this.DefaultArticleCategoryLabel = settings.DefaultArticleCategoryLabel;
        this.DefaultUnit = settings.DefaultUnit;
        this.DefaultPluType = settings.DefaultPluType;
        this.Csv.Prefill(settings.Csv);
        this.Xls.Prefill(settings.Xls);
    }

    /// <summary>
    /// Builds a fresh DTO from the current values and lets each child write its part. It then
    /// replaces the whole module section in the patch rather than merging into it.
    /// </summary>
    public override void BindTo(IAppSettingsPatch patch)
    {
        ArgumentNullException.ThrowIfNull(patch);

        // DefaultVatCategory is stored in its int form. A newly created DTO must already hold
        // non-null Csv and Xls objects, because the child BindTo calls below throw on null.
        var settings = new PlusModuleSettingsDto
        {
            IsActive = this.IsModuleActive,
            IsDeleteAllEnabled = this.IsDeleteAllEnabled,
            DefaultStockName = this.DefaultStockName,
            MatchByNameWhenPluCodeMissing = this.MatchByNameWhenPluCodeMissing,
            DefaultVatCategory = (int)this.DefaultVatCategory,
            DefaultArticleCategoryLabel = this.DefaultArticleCategoryLabel,
            DefaultUnit = this.DefaultUnit,
            DefaultPluType = this.DefaultPluType,
        };

        this.Csv.BindTo(settings.Csv);
        this.Xls.BindTo(settings.Xls);

        patch.ReplaceModuleSettings(Constants.ConfigurationSectionName, settings);
    }

    /// <summary>
    /// Factory values are whatever a newly constructed PlusModuleSettingsDto holds, applied through
    /// the same Prefill path used for stored settings, children included.
    /// </summary>
    public override void ResetToFactorySettings()
    {
        this.Prefill(new PlusModuleSettingsDto());
    }

    /// <summary>
    /// Reads the legacy section at Modules:Plus and binds it into LegacyPluModuleSettingsDto. A key
    /// that is absent leaves its property null or empty, so the matching form value keeps what it
    /// had. Nullable flags apply only when set, and strings only when non-empty.
    /// </summary>
    void ISupportLegacyMigrationAppSettingsForm.BindFromLegacySettings(IConfiguration configuration)
    {
        var section = configuration.GetSection("Modules").GetSection(Constants.ConfigurationSectionName);

        var settings = new LegacyPluModuleSettingsDto();

        section.Bind(settings);

        // Map the common settings from legacy settings to the current ones

        if (settings.EnableDeleteAll.HasValue)
        {
            this.IsDeleteAllEnabled = settings.EnableDeleteAll.Value;
        }

        if (settings.EnableExportToExcel.HasValue)
        {
            this.Xls.IsExportEnabled = settings.EnableExportToExcel.Value;
        }

        if (settings.EnableExportToCSV.HasValue)
        {
            this.Csv.IsExportEnabled = settings.EnableExportToCSV.Value;
        }

        if (settings.EnableImportFromExcel.HasValue)
        {
            this.Xls.IsImportEnabled = settings.EnableImportFromExcel.Value;
        }

        if (settings.EnableImportFromCSV.HasValue)
        {
            this.Csv.IsImportEnabled = settings.EnableImportFromCSV.Value;
        }

        if (string.IsNullOrEmpty(settings.XlsArticleCategoriesSheetName) == false)
        {
            this.Xls.ArticleCategoriesSheetName = settings.XlsArticleCategoriesSheetName;
        }

        if (string.IsNullOrEmpty(settings.XlsCompaniesSheetName) == false)
        {
            this.Xls.CompaniesSheetName = settings.XlsCompaniesSheetName;
        }

        if (string.IsNullOrEmpty(settings.XlsPlusSheetName) == false)
        {
            this.Xls.PlusSheetName = settings.XlsPlusSheetName;
        }

        if (string.IsNullOrEmpty(settings.XlsPrintersSheetName) == false)
        {
            // The legacy printers sheet name maps onto the order endpoints sheet.
            this.Xls.OrderEndpointsSheetName = settings.XlsPrintersSheetName;
        }

        if (string.IsNullOrEmpty(settings.XlsReceiptsSheetName) == false)
        {
            this.Xls.ReceiptsSheetName = settings.XlsReceiptsSheetName;
        }

        if (string.IsNullOrEmpty(settings.XlsStocksSheetName) == false)
        {
            this.Xls.StocksSheetName = settings.XlsStocksSheetName;
        }

        if (string.IsNullOrEmpty(settings.DefaultStockName) == false)
        {
            this.DefaultStockName = settings.DefaultStockName;
        }

        if (settings.MatchByNameWhenPluCodeMissing.HasValue)
        {
            this.MatchByNameWhenPluCodeMissing = settings.MatchByNameWhenPluCodeMissing.Value;
        }

        if (settings.DefaultVatCategory.HasValue)
        {
            // The legacy value is cast to int and checked with VatCategory.IsValid; when the check
            // fails, the current category stays unchanged.
            if (VatCategory.IsValid((int)settings.DefaultVatCategory.Value))
            {
                this.DefaultVatCategory = (VatCategory)(int)settings.DefaultVatCategory.Value;
            }
        }

        if (string.IsNullOrEmpty(settings.DefaultArticleCategoryLabel) == false)
        {
            this.DefaultArticleCategoryLabel = settings.DefaultArticleCategoryLabel;
        }

        if (string.IsNullOrEmpty(settings.DefaultUnit) == false)
        {
            this.DefaultUnit = settings.DefaultUnit;
        }

        if (settings.DefaultPluType.HasValue)
        {
            this.DefaultPluType = settings.DefaultPluType.Value;
        }
    }

    /// <summary>
    /// Csv and Xls must report no errors only while the module is active. The stock name and
    /// category label must never be empty, and DefaultUnit must be 1 to 3 characters long, so the
    /// default "ks" passes and "abcd" fails.
    /// </summary>
    private sealed class PlusModuleSettingsViewModelValidator : ValidatorBase<PlusModuleSettingsViewModel>
    {
        public PlusModuleSettingsViewModelValidator()
        {
            this.RuleFor(m => m.Csv).Must(i => !i.HasErrors).When(m => m.IsModuleActive);

            this.RuleFor(m => m.Xls).Must(i => !i.HasErrors).When(m => m.IsModuleActive);

            this.RuleFor(m => m.DefaultStockName).NotEmpty();

            this.RuleFor(m => m.DefaultArticleCategoryLabel).NotEmpty();

            this.RuleFor(m => m.DefaultUnit).MinimumLength(1).MaximumLength(3);
        }
    }
}
