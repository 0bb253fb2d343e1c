/*
 * Read-only view of stored appearance settings that the form's Prefill copies into its properties.
 * A fresh AppearanceSettingsDto is passed as this view for factory reset.
 */
using System.Windows.Media;

using CyroRex.PrismWpfApp.Modules.Appearance.Models;

namespace CyroRex.PrismWpfApp.Modules.Appearance.Configuration;

internal interface IAppearanceSettings
{
    WindowMode WindowMode { get; }
    bool IsOnScreenKeyboardEnabled { get; }
    int AnimationsFrameRate { get; }
    bool ShowMenuItemLabels { get; }
    bool ShowMenuItemShortcutHints { get; }

    ThemeMode ThemeMode { get; }
    Color PrimaryColor { get; }
    Color SecondaryColor { get; }
    bool AdjustColors { get; }
}
