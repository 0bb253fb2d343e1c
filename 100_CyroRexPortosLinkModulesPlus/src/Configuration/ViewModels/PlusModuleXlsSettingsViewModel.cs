/*
 * Holds the Excel import and export switches and the seven worksheet names used by the Plus
 * module. The constructor seeds defaults, Prefill copies stored values in, the user edits through
 * property-changed setters, and BindTo writes all nine values into a PlusModuleXlsSettingsDto. The
 * parent PlusModuleSettingsViewModel drives both calls and reads this object's HasErrors. Its
 * validator requires every sheet name to be non-empty.
 */
using System;
using FluentValidation;
using CyroRex.PrismWpfApp.Core.Mvvm;
using CyroRex.PrismWpfApp.Core.Validation;

namespace CyroRex.Portos.Link.Modules.Plus.Configuration.ViewModels;

internal sealed class PlusModuleXlsSettingsViewModel : ActiveAwareViewModelBase, IPlusModuleXlsSettingsViewModel
{
    private bool isImportEnabled;
    private bool isExportEnabled;
    private string articleCategoriesSheetName;
    private string companiesSheetName;
    private string plusSheetName;
    private string orderEndpointsSheetName;
    private string receiptsSheetName;
    private string stocksSheetName;
    private string vatsSheetName;

    /// <summary>
    /// Both flags start enabled. The sheet-name defaults here differ from the literals in the mock
    /// view model.
    /// </summary>
    public PlusModuleXlsSettingsViewModel()
        : base(new PlusModuleXlsSettingsViewModelValidator())
    {
        this.isImportEnabled = true;
        this.isExportEnabled = true;
        this.articleCategoriesSheetName = "TovaroveSkupiny";
        this.companiesSheetName = "Partneri";
        this.plusSheetName = "Tovary";
        this.orderEndpointsSheetName = "Tlaciarne";
        this.receiptsSheetName = "Receptury";
        this.stocksSheetName = "Sklady";
        this.vatsSheetName = "Triedy_DPH";
    }

    /// <summary>
    /// Setters here pass no MarkAsDirty callback; the parent form registers this object with
    /// MarkAsDirtyOnPropertyChange instead.
    /// </summary>
    public bool IsImportEnabled
    {
        get => this.isImportEnabled;
        set => this.SetProperty(ref this.isImportEnabled, value);
    }

    public bool IsExportEnabled
    {
        get => this.isExportEnabled;
        set => this.SetProperty(ref this.isExportEnabled, value);
    }

    public string ArticleCategoriesSheetName
    {
        get => this.articleCategoriesSheetName;
        set => this.SetProperty(ref this.articleCategoriesSheetName, value);
    }

    public string CompaniesSheetName
    {
        get => this.companiesSheetName;
        set => this.SetProperty(ref this.companiesSheetName, value);
    }

    public string PlusSheetName
    {
        get => this.plusSheetName;
        set => this.SetProperty(ref this.plusSheetName, value);
    }

    public string OrderEndpointsSheetName
    {
        get => this.orderEndpointsSheetName;
        set => this.SetProperty(ref this.orderEndpointsSheetName, value);
    }

    public string ReceiptsSheetName
    {
        get => this.receiptsSheetName;
        set => this.SetProperty(ref this.receiptsSheetName, value);
    }

    public string StocksSheetName
    {
        get => this.stocksSheetName;
        set => this.SetProperty(ref this.stocksSheetName, value);
    }

    public string VatsSheetName
    {
        get => this.vatsSheetName;
        set => this.SetProperty(ref this.vatsSheetName, value);
    }

    /// <summary>
    /// Copies every value, including VatsSheetName, which the parent's legacy migration never sets.
    /// Null settings throw before any property changes. A stored empty sheet name is accepted here
    /// and only reported by the validator.
    /// </summary>
    internal void Prefill(IPlusModuleXlsSettings settings)
    {
        ArgumentNullException.ThrowIfNull(settings);

        this.IsExportEnabled = settings.IsExportEnabled;
        this.IsImportEnabled = settings.IsImportEnabled;
        this.ArticleCategoriesSheetName = settings.ArticleCategoriesSheetName;
        this.CompaniesSheetName = settings.CompaniesSheetName;
        this.OrderEndpointsSheetName = settings.OrderEndpointsSheetName;
        this.PlusSheetName = settings.PlusSheetName;
        this.ReceiptsSheetName = settings.ReceiptsSheetName;
        this.StocksSheetName = settings.StocksSheetName;
        this.VatsSheetName = settings.VatsSheetName;
    }

    /// <summary>
    /// Mirrors Prefill field for field, so calling Prefill and then BindTo with no edits in between
    /// writes back the same nine values.
    /// </summary>
    internal void BindTo(PlusModuleXlsSettingsDto settings)
    {
        ArgumentNullException.ThrowIfNull(settings);

        settings.IsExportEnabled = this.IsExportEnabled;
        settings.IsImportEnabled = this.IsImportEnabled;
        settings.ArticleCategoriesSheetName = this.ArticleCategoriesSheetName;
        settings.CompaniesSheetName = this.CompaniesSheetName;
        settings.OrderEndpointsSheetName = this.OrderEndpointsSheetName;
        settings.PlusSheetName = this.PlusSheetName;
        settings.ReceiptsSheetName = this.ReceiptsSheetName;
        settings.StocksSheetName = this.StocksSheetName;
        settings.VatsSheetName = this.VatsSheetName;
    }

    /// <summary>
    /// NotEmpty rejects null, empty and whitespace-only names, such as "  ", for all seven sheets;
    /// the two flags have no rules.
    /// </summary>
    private class PlusModuleXlsSettingsViewModelValidator : ValidatorBase<PlusModuleXlsSettingsViewModel>
    {
        public PlusModuleXlsSettingsViewModelValidator()
        {
            this.RuleFor(m => m.ArticleCategoriesSheetName).NotEmpty();

            this.RuleFor(m => m.CompaniesSheetName).NotEmpty();

            this.RuleFor(m => m.OrderEndpointsSheetName).NotEmpty();

            this.RuleFor(m => m.PlusSheetName).NotEmpty();

            this.RuleFor(m => m.ReceiptsSheetName).NotEmpty();

            this.RuleFor(m => m.StocksSheetName).NotEmpty();

            this.RuleFor(m => m.VatsSheetName).NotEmpty();
        }
    }
}
