using System.Windows.Media;
using CyroRex.PrismWpfApp.Core.Extensions;
using CyroRex.PrismWpfApp.Modules.Appearance.Models;

namespace CyroRex.PrismWpfApp.Modules.Appearance.Configuration;

/// <summary>
/// The "Modules:Appearance" settings section as it is stored; colors are kept as ARGB strings.
/// </summary>
internal sealed class AppearanceSettingsDto : ThemeOptions, IAppearanceSettings
{
    /// <summary>
    /// Defaults for values the stored section lacks: maximized window, light theme and the default
    /// colors.
    /// </summary>
    public AppearanceSettingsDto()
    {
        WindowMode = Models.WindowMode.Maximized;
        ThemeMode = ThemeMode.Light;
        PrimaryColorArgb = GetPrimaryColorDefaultValue().ToArgbString();
        SecondaryColorArgb = GetSecondaryColorDefaultValue().ToArgbString();
    }

    public bool IsOnScreenKeyboardEnabled { get; set; }

    public bool ShowMenuItemLabels { get; set; }

    public bool ShowMenuItemShortcutHints { get; set; }

    /// <summary>
    /// Color.FromRgb gives opaque colors, alpha 255.
    /// </summary>
    public static Color GetPrimaryColorDefaultValue() => Color.FromRgb(240, 98, 146);

    public static Color GetSecondaryColorDefaultValue() => Color.FromRgb(48, 63, 237);

    /// <summary>
    /// A missing window mode reads as maximized.
    /// </summary>
    WindowMode IAppearanceSettings.WindowMode => WindowMode ?? Models.WindowMode.Maximized;

    Color IAppearanceSettings.PrimaryColor => ParseColor(PrimaryColorArgb, GetPrimaryColorDefaultValue());

    Color IAppearanceSettings.SecondaryColor => ParseColor(SecondaryColorArgb, GetSecondaryColorDefaultValue());

    /// <summary>
    /// Empty text, or text ColorConverter rejects with a FormatException, yields the default; other
    /// exceptions pass through to the caller.
    /// </summary>
    internal static Color ParseColor(string? argb, Color defaultValue)
    {
        if (string.IsNullOrWhiteSpace(argb))
        {
            return defaultValue;
        }

        try
        {
            return (Color)ColorConverter.ConvertFromString(argb);
        }
        catch (System.FormatException)
        {
            return defaultValue;
        }
    }
}
