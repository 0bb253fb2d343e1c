/*
 * Backs the appearance section of the settings form. It holds editable window, keyboard,
 * animation, menu and theme values, loads them from stored settings, and writes them back as an
 * AppearanceSettingsDto under the module's section. It can also migrate two values from a legacy
 * configuration layout. Outside of Prefill, each property change that leaves the form without
 * validation errors builds a DTO from the current values and hands it to IThemeService, so edits
 * are applied while the form is open. Prefill sets all properties under a suppression flag, then
 * pushes a single theme update that includes the window mode.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

using Microsoft.Extensions.Configuration;

using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Abstractions.Configuration.Forms;
using CyroRex.PrismWpfApp.Core.Controls;
using CyroRex.PrismWpfApp.Core.Validation;
using CyroRex.PrismWpfApp.Core.Extensions;
using CyroRex.PrismWpfApp.Modules.Appearance.Models;
using CyroRex.PrismWpfApp.Modules.Appearance.Services;
using CyroRex.PrismWpfApp.Shared.AppSettings;
using ThemeMode = CyroRex.PrismWpfApp.Modules.Appearance.Models.ThemeMode;

namespace CyroRex.PrismWpfApp.Modules.Appearance.Configuration.ViewModels;

internal sealed class AppearanceSettingsFormViewModel : AppSettingsSectionForm, IAppearanceSettingsFormViewModel, ISupportLegacyMigrationAppSettingsForm
{
    /// <summary>
    /// While true, TryAdjustTheme returns at once. Prefill sets it so that its nine property
    /// assignments do not each push a theme update.
    /// </summary>
    private bool supressThemeAdjusting;
    private WindowMode windowMode;
    private bool isOnScreenKeyboardEnabled;
    private int animationFrameRate;

    private bool showMenuItemLabels;
    private bool showMenuItemShortcutHints;
    private ThemeMode themeMode;
    private Color primaryColor;
    private Color secondaryColor;
    private bool adjustColors;
    private readonly IThemeService themeService;


    public AppearanceSettingsFormViewModel(IThemeService themeService)
        : base(new AppearanceSettingsFormViewModelValidator())
    {
        this.themeService = themeService
            ?? throw new ArgumentNullException(nameof(themeService));

        // Fields are assigned directly rather than through the properties, so construction
        // triggers no SetProperty call and no theme service call.
        this.primaryColor = AppearanceSettingsDto.GetPrimaryColorDefaultValue();
        this.secondaryColor = AppearanceSettingsDto.GetSecondaryColorDefaultValue();
        this.adjustColors = true;

        this.animationFrameRate = 30;

        this.AnimationFrameRateOptions = new List<ComboBoxOption<int>>
        {
            new(30, "Obmedzená (30 fps)"),
            new(60, "Štandardná (60 fps)"),
        };

        this.windowMode = WindowMode.Maximized;

        this.WindowModeOptions = new List<ComboBoxOption<WindowMode>>
        {
            new(WindowMode.FullScreen, "Celá obrazovka"),
            new(WindowMode.Maximized, "Maximalizované"),
            new(WindowMode.Normal, "Normálne"),
        };

        this.themeMode = ThemeMode.Light;

        this.ThemeModeOptions = new List<ComboBoxOption<ThemeMode>>
        {
            new(ThemeMode.Light, "Svetlá"),
            new(ThemeMode.Dark, "Tmavá"),
            new(ThemeMode.Inherit, "Podľa operačného systemu"),
        };
    }

    public WindowMode WindowMode
    {
        get => this.windowMode;
        // Each editable property goes through SetProperty with MarkAsDirty passed as the callback,
        // and the same pattern repeats below.
        set => SetProperty(ref this.windowMode, value, MarkAsDirty);
    }

    public IReadOnlyList<ComboBoxOption<WindowMode>> WindowModeOptions { get; }

    public bool IsOnScreenKeyboardEnabled
    {
        get => this.isOnScreenKeyboardEnabled;
        set => SetProperty(ref this.isOnScreenKeyboardEnabled, value, MarkAsDirty);
    }

    public int AnimationFrameRate
    {
        get => this.animationFrameRate;
        set => SetProperty(ref this.animationFrameRate, value, MarkAsDirty);
    }

    public IReadOnlyList<ComboBoxOption<int>> AnimationFrameRateOptions { get; }

    public bool ShowMenuItemLabels
    {
        get => this.showMenuItemLabels;
        set => SetProperty(ref this.showMenuItemLabels, value, MarkAsDirty);
    }

    public bool ShowMenuItemShortcutHints
    {
        get => this.showMenuItemShortcutHints;
        set => SetProperty(ref this.showMenuItemShortcutHints, value, MarkAsDirty);
    }

    public ThemeMode ThemeMode
    {
        get => this.themeMode;
        set => SetProperty(ref this.themeMode, value, MarkAsDirty);
    }

    public IReadOnlyList<ComboBoxOption<ThemeMode>> ThemeModeOptions { get; }

    public Color PrimaryColor
    {
        get => this.primaryColor;
        set => SetProperty(ref this.primaryColor, value, MarkAsDirty);
    }

    public Color SecondaryColor
    {
        get => this.secondaryColor;
        set => SetProperty(ref this.secondaryColor, value, MarkAsDirty);
    }

    public bool AdjustColors
    {
        get => this.adjustColors;
        set => SetProperty(ref this.adjustColors, value, MarkAsDirty);
    }

    public override string SectionTitle => "Vzhľad";

    /// <summary>
    /// Reads this module's settings through the GetModuleSettings extension and delegates to the
    /// private overload, which is where a null result is rejected.
    /// </summary>
    public override void Prefill(IReadOnlyAppSettings appSettings)
    {
        IAppearanceSettings settings = appSettings.GetModuleSettings();
        Prefill(settings);
    }

    /// <summary>
    /// Factory reset is a Prefill from a newly constructed DTO, so the defaults come from the DTO's
    /// initial values and the theme is reapplied with the window mode.
    /// </summary>
    public override void ResetToFactorySettings() => Prefill(new AppearanceSettingsDto());

    private void Prefill(IAppearanceSettings settings)
    {
        if (settings is null)
        {
            throw new ArgumentNullException(nameof(settings));
        }

        // Each assignment below still raises change notifications. The flag makes TryAdjustTheme
        // ignore them, and it is cleared before the single final adjustment.
        this.supressThemeAdjusting = true;

        WindowMode = settings.WindowMode;
        IsOnScreenKeyboardEnabled = settings.IsOnScreenKeyboardEnabled;
        AnimationFrameRate = settings.AnimationsFrameRate;
        ShowMenuItemLabels = settings.ShowMenuItemLabels;
        ShowMenuItemShortcutHints = settings.ShowMenuItemShortcutHints;
        ThemeMode = settings.ThemeMode;
        PrimaryColor = settings.PrimaryColor;
        SecondaryColor = settings.SecondaryColor;
        AdjustColors = settings.AdjustColors;

        this.supressThemeAdjusting = false;

        // One update carrying all values, window mode included, replaces the per-property updates
        // suppressed above.
        TryAdjustTheme(adjustWindowSize: true);
    }

    public override void BindTo(IAppSettingsPatch patch)
    {
        if (patch is null)
        {
            throw new ArgumentNullException(nameof(patch));
        }

        var settingsDto = GetSettingsDto();

        // Hands the patch a snapshot of the current values under the "Appearance" section name, in
        // place of what the section held.
        patch.ReplaceModuleSettings(
             Resources.Constants.ConfigurationSectionName,
             settingsDto);
    }

    /// <summary>
    /// Colors are stored as ARGB strings through ToArgbString. TryAdjustTheme reuses the same
    /// snapshot as its theme options.
    /// </summary>
    private AppearanceSettingsDto GetSettingsDto()
        => new AppearanceSettingsDto
        {
            WindowMode = this.WindowMode,
            IsOnScreenKeyboardEnabled = this.IsOnScreenKeyboardEnabled,
            AnimationsFrameRate = this.AnimationFrameRate,
            ShowMenuItemLabels = this.ShowMenuItemLabels,
            ShowMenuItemShortcutHints = this.ShowMenuItemShortcutHints,
            ThemeMode = this.ThemeMode,
            PrimaryColorArgb = this.PrimaryColor.ToArgbString(),
            SecondaryColorArgb = this.SecondaryColor.ToArgbString(),
            AdjustColors = this.AdjustColors,
        };

    protected override void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs args)
    {
        base.OnPropertyChanged(args);

        // Runs after the base handling. While validation errors exist, no theme update is sent, so
        // the service only sees values that passed validation.
        if (HasErrors)
            return;

        // Only a change to WindowMode sends the window mode along. For example, a PrimaryColor
        // change sends the full snapshot with WindowMode set to null.
        bool adjustWindowSize = args.PropertyName == nameof(WindowMode);
        TryAdjustTheme(adjustWindowSize);
    }

    private void TryAdjustTheme(bool adjustWindowSize = true)
    {
        if (this.supressThemeAdjusting)
            return;

        var themeOptions = GetSettingsDto();

        // Nulling WindowMode keeps it out of this update. The snapshot is a fresh object, so the
        // form's own windowMode field is untouched.
        if (!adjustWindowSize)
        {
            themeOptions.WindowMode = null;
        }

        this.themeService.AdjustTheme(themeOptions);
    }

    /// <summary>
    /// Reads the older key layout under Modules: TouchUI:Active feeds the on-screen keyboard flag,
    /// and Appearance:WindowState feeds the window mode. A missing key leaves the current value in
    /// place. The assignments go through the property setters, just like user edits.
    /// </summary>
    void ISupportLegacyMigrationAppSettingsForm.BindFromLegacySettings(
        IConfiguration configuration)
    {
        var modulesSection = configuration.GetSection("Modules");
        var touchUiSection = modulesSection.GetSection("TouchUI");
        var appearanceSection = modulesSection.GetSection("Appearance");

        bool? wasOnScreenKeyboardEnabled = touchUiSection.GetValue<bool?>("Active", default(bool?));
        if (wasOnScreenKeyboardEnabled.HasValue)
        {
            IsOnScreenKeyboardEnabled = wasOnScreenKeyboardEnabled.Value;
        }

        var wasWindowMode = appearanceSection.GetValue<WindowState?>("WindowState", default(WindowState?));
        if (wasWindowMode.HasValue)
        {
            // Only Normal and Maximized are mapped. A stored Minimized state leaves WindowMode
            // unchanged.
            if (wasWindowMode is WindowState.Normal)
            {
                WindowMode = WindowMode.Normal;
            }
            else if (wasWindowMode is WindowState.Maximized)
            {
                WindowMode = WindowMode.Maximized;
            }
        }
    }

    /// <summary>
    /// Declares no rules of its own beyond what ValidatorBase provides.
    /// </summary>
    private sealed class AppearanceSettingsFormViewModelValidator : ValidatorBase<AppearanceSettingsFormViewModel>
    {
        public AppearanceSettingsFormViewModelValidator()
        {
        }
    }
}
