/*
 * Supplies fixed, inert data behind the appearance form interface, so a view bound to that
 * interface can be populated without stored settings or a theme service. It carries the same
 * option lists plus preset colors, frame rate and keyboard flag. Its properties are plain
 * auto-properties, which raise no change notification, and none of its members persist, load or
 * apply anything.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;

using CyroRex.PrismWpfApp.Abstractions.Configuration;
using CyroRex.PrismWpfApp.Core.Controls;
using CyroRex.PrismWpfApp.Core.Mvvm;
using CyroRex.PrismWpfApp.Core.Validation;
using CyroRex.PrismWpfApp.Modules.Appearance.Configuration.ViewModels;
using CyroRex.PrismWpfApp.Modules.Appearance.Models;

namespace CyroRex.PrismWpfApp.Modules.Appearance.Configuration.ViewModels.Mocks;

internal class AppearanceSettingsFormViewModelMock : ViewModelBase, IAppearanceSettingsFormViewModel
{
    public bool IsOnScreenKeyboardEnabled { get; set; } = true;
    public int AnimationFrameRate { get; set; } = 30;
    public Color PrimaryColor { get; set; } = Color.FromRgb(240, 98, 146);
    public Color SecondaryColor { get; set; } = Color.FromRgb(48, 63, 237);
    public bool AdjustColors { get; set; } = true;


    /// <summary>
    /// No validator is passed, so the mock runs no validation of its own.
    /// </summary>
    public AppearanceSettingsFormViewModelMock()
        : base(validator: null)
    {
        this.WindowModeOptions = new List<ComboBoxOption<WindowMode>>
        {
            new(WindowMode.FullScreen, "Celá obrazovka"),
            new(WindowMode.Maximized, "Maximalizované"),
            new(WindowMode.Normal, "Normálne"),
        };

        this.AnimationFrameRateOptions = new List<ComboBoxOption<int>>
        {
            new(30, "Obmedzený (30 fps)"),
            new(60, "Štandardný (60 fps)")
        };

        this.ThemeModeOptions = new List<ComboBoxOption<ThemeMode>>
        {
            new(ThemeMode.Light, "Svetlá"),
            new(ThemeMode.Dark, "Tmavá"),
            new(ThemeMode.Inherit, "Podľa operačného systemu"),
        };
    }

#pragma warning disable 0067 // The event 'xxx' is never used
    /// <summary>
    /// Both events exist only to satisfy the interface and are never raised, which is why warning
    /// 0067 is disabled around them.
    /// </summary>
    public event EventHandler<bool>? IsDirtyChanged;

    public event EventHandler<bool>? IsEnabledChanged;

    public WindowMode WindowMode { get; set; }

    public IReadOnlyList<ComboBoxOption<WindowMode>> WindowModeOptions { get; }

    public IReadOnlyList<ComboBoxOption<int>> AnimationFrameRateOptions { get; }

    public bool ShowMenuItemLabels { get; set; }
    public bool ShowMenuItemShortcutHints { get; set; }

    public ThemeMode ThemeMode { get; set; }

    public IReadOnlyList<ComboBoxOption<ThemeMode>> ThemeModeOptions { get; }

    public string SectionTitle => "Vzhľad";
    public bool IsDirty { get; set; }
    public bool IsEnabled { get; set; } = true;

    /// <summary>
    /// BindTo, both Prefill methods and ResetToFactorySettings have empty bodies, so calling them
    /// changes no state.
    /// </summary>
    public void BindTo(IAppSettingsPatch patch)
    {
    }

    public void Prefill(IReadOnlyAppSettings appSettings)
    {
    }

    public void PrefillAndMarkAsPristine(IReadOnlyAppSettings appSettings)
    {
    }

    public void ResetToFactorySettings()
    {
    }

#pragma warning restore 0067 // The event 'xxx' is never used
}
