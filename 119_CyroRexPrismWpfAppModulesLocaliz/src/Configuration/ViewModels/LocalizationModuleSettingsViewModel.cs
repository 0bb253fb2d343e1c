/*
 * Edits the culture setting as a form section: Prefill loads it from saved settings, BindTo copies
 * it into a patch, and resetting picks the first offered option. A legacy path copies a culture
 * from an IConfiguration only when it matches an offered option. The nested validator, handed to
 * the base constructor, requires a non-empty Culture.
 */
using FluentValidation;
using Microsoft.Extensions.Configuration;
using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Abstractions.Configuration.Forms;
using CyroRex.PrismWpfApp.Core.Controls;
using CyroRex.PrismWpfApp.Core.Validation;
using CyroRex.PrismWpfApp.Shared.AppSettings;

namespace CyroRex.PrismWpfApp.Modules.Localization.Configuration.ViewModels;

internal sealed class LocalizationModuleSettingsViewModel
    : AppSettingsSectionForm, ILocalizationModuleSettingsViewModel, ISupportLegacyMigrationAppSettingsForm
{
    private string culture;

    public LocalizationModuleSettingsViewModel()
        : base(new AppSettingsFormViewModelValidator())
    {
        CultureOptions = new List<ComboBoxOption>
        {
            new("sk-SK", "Slovenčina"),
        };
    }

    public string Culture
    {
        get => culture;
        set => SetProperty(ref culture, value, MarkAsDirty);
    }

    public IReadOnlyList<ComboBoxOption> CultureOptions { get; }

    public override string SectionTitle => string.Empty;

    public override void Prefill(IReadOnlyAppSettings appSettings)
    {
        if (appSettings is null)
        {
            throw new ArgumentNullException(nameof(appSettings));
        }

        Culture = appSettings.Culture;
    }

    public override void BindTo(IAppSettingsPatch patch)
    {
        if (patch is null)
        {
            throw new ArgumentNullException(nameof(patch));
        }

        patch.Culture = Culture;
    }

    public override void ResetToFactorySettings()
    {
        // With the single option listed in the constructor, this always resets to that option's
        // Value.
        Culture = CultureOptions[0].Value;
    }

    void ISupportLegacyMigrationAppSettingsForm.BindFromLegacySettings(IConfiguration configuration)
    {
        var culture = configuration.GetValue<string>("Culture");

        // Blank values and cultures not offered, such as a legacy "en-US", are skipped and leave
        // Culture as it was.
        if (!string.IsNullOrWhiteSpace(culture)
            && CultureOptions.Any(i => i.Value == culture))
        {
            Culture = culture;
        }
    }

    private class AppSettingsFormViewModelValidator : ValidatorBase<LocalizationModuleSettingsViewModel>
    {
        public AppSettingsFormViewModelValidator()
        {
            // NotEmpty fails for null, empty or whitespace-only strings, so a cleared selection is
            // invalid.
            RuleFor(m => m.Culture)
                .NotEmpty();
        }
    }
}
