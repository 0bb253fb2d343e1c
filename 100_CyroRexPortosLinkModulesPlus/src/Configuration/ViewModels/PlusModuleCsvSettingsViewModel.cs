/*
 * Holds the CSV import and export switches for the Plus settings form. Prefill copies them from
 * stored settings, the user edits them through property-changed setters, and BindTo writes them
 * into a PlusModuleCsvSettingsDto; the parent form calls both methods.
 */
using System;
using FluentValidation;
using CyroRex.PrismWpfApp.Core.Mvvm;
using CyroRex.PrismWpfApp.Core.Validation;

namespace CyroRex.Portos.Link.Modules.Plus.Configuration.ViewModels;

internal sealed class PlusModuleCsvSettingsViewModel : ActiveAwareViewModelBase, IPlusModuleCsvSettingsViewModel
{
    private bool isImportEnabled;
    private bool isExportEnabled;

    public PlusModuleCsvSettingsViewModel()
        : base(new PlusModuleCsvSettingsViewModelValidator())
    {
        this.isImportEnabled = true;
        this.isExportEnabled = true;
    }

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

    /// <summary>
    /// Throws on null before touching either flag, so a failed call leaves the current values as
    /// they were.
    /// </summary>
    internal void Prefill(IPlusModuleCsvSettings settings)
    {
        ArgumentNullException.ThrowIfNull(settings);

        this.IsExportEnabled = settings.IsExportEnabled;
        this.IsImportEnabled = settings.IsImportEnabled;
    }

    /// <summary>
    /// The caller supplies the DTO; only its two flags are overwritten.
    /// </summary>
    internal void BindTo(PlusModuleCsvSettingsDto settings)
    {
        ArgumentNullException.ThrowIfNull(settings);

        settings.IsExportEnabled = this.IsExportEnabled;
        settings.IsImportEnabled = this.IsImportEnabled;
    }

    /// <summary>
    /// Declares no rules of its own; the parent form's validator reads this instance's HasErrors.
    /// </summary>
    private class PlusModuleCsvSettingsViewModelValidator : ValidatorBase<PlusModuleCsvSettingsViewModel>
    {
        public PlusModuleCsvSettingsViewModelValidator()
        {
        }
    }
}
