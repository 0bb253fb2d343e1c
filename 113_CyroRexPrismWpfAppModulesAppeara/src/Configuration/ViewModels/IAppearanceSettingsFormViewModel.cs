/*
 * Defines the appearance form contract as settable properties for two-way editing, plus read-only
 * lists of value and label options for the three choice fields. AppearanceSettingsFormViewModel
 * implements it with live behavior, and AppearanceSettingsFormViewModelMock implements it with
 * inert data.
 */
using System.Collections.Generic;
using System.Windows.Media;

using CyroRex.PrismWpfApp.Abstractions.Configuration.Forms;
using CyroRex.PrismWpfApp.Core.Controls;
using CyroRex.PrismWpfApp.Modules.Appearance.Models;

namespace CyroRex.PrismWpfApp.Modules.Appearance.Configuration.ViewModels;

internal interface IAppearanceSettingsFormViewModel : IAppSettingsSectionForm
{
    WindowMode WindowMode { get; set; }
    IReadOnlyList<ComboBoxOption<WindowMode>> WindowModeOptions { get; }

    bool IsOnScreenKeyboardEnabled { get; set; }

    int AnimationFrameRate { get; set; }

    IReadOnlyList<ComboBoxOption<int>> AnimationFrameRateOptions { get; }

    bool ShowMenuItemLabels { get; set; }
    bool ShowMenuItemShortcutHints { get; set; }

    ThemeMode ThemeMode { get; set; }

    IReadOnlyList<ComboBoxOption<ThemeMode>> ThemeModeOptions { get; }

    Color PrimaryColor { get; set; }

    Color SecondaryColor { get; set; }

    bool AdjustColors { get; set; }
}
