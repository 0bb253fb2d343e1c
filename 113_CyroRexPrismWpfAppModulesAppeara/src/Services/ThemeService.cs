using System;
using System.Windows;
using System.Windows.Media.Animation;
using CyroRex.PrismWpfApp.Modules.Appearance.Comparers;
using CyroRex.PrismWpfApp.Modules.Appearance.Configuration;
using CyroRex.PrismWpfApp.Modules.Appearance.Models;
using MaterialDesignThemes.Wpf;
using ThemeMode = CyroRex.PrismWpfApp.Modules.Appearance.Models.ThemeMode;

namespace CyroRex.PrismWpfApp.Modules.Appearance.Services;

/// <summary>
/// Applies the appearance settings to the running app: the MaterialDesign palette, the main
/// window's mode and the animations' frame rate.
/// </summary>
internal sealed class ThemeService : IThemeService
{
    /// <summary>
    /// Reads and writes the MaterialDesign theme held in the app's resources.
    /// </summary>
    private readonly PaletteHelper paletteHelper = new();

    public void AdjustTheme(ThemeOptions options)
    {
        if (options is null)
        {
            throw new ArgumentNullException(nameof(options));
        }

        var theme = paletteHelper.GetTheme();
        // Any theme mode other than Dark or Inherit falls back to Light.
        theme.SetBaseTheme(options.ThemeMode switch
        {
            ThemeMode.Dark => BaseTheme.Dark,
            ThemeMode.Inherit => BaseTheme.Inherit,
            _ => BaseTheme.Light,
        });
        theme.SetPrimaryColor(AppearanceSettingsDto.ParseColor(options.PrimaryColorArgb, AppearanceSettingsDto.GetPrimaryColorDefaultValue()));
        theme.SetSecondaryColor(AppearanceSettingsDto.ParseColor(options.SecondaryColorArgb, AppearanceSettingsDto.GetSecondaryColorDefaultValue()));

        // A null adjustment turns color adjustment off.
        var colorAdjustment = options.AdjustColors ? new ColorAdjustment() : null;
        if (!ColorAdjustmentComparer.AreEqual(theme.ColorAdjustment, colorAdjustment))
        {
            theme.ColorAdjustment = colorAdjustment;
        }

        // Nothing reaches the running app until the edited theme is written back here.
        paletteHelper.SetTheme(theme);

        SetAnimationsFrameRate(options.AnimationsFrameRate);

        // The window mode is applied only when the settings name one and a main window already
        // exists.
        if (options.WindowMode is WindowMode windowMode && Application.Current?.MainWindow is Window mainWindow)
        {
            SetWindowMode(mainWindow, windowMode);
        }
    }

    /// <summary>
    /// Process-wide, like the metadata override it guards.
    /// </summary>
    private static bool isFrameRateSet;

    private static void SetAnimationsFrameRate(int frameRate)
    {
        // The default frame rate of timelines can be set only once per app.
        if (isFrameRateSet || frameRate <= 0)
        {
            return;
        }

        Timeline.DesiredFrameRateProperty.OverrideMetadata(typeof(Timeline), new FrameworkPropertyMetadata { DefaultValue = frameRate });
        isFrameRateSet = true;
    }

    private static void SetWindowMode(Window window, WindowMode windowMode)
    {
        switch (windowMode)
        {
            // Going through Normal first makes an already maximized window maximize again with the
            // new borderless style.
            case WindowMode.FullScreen:
                window.WindowStyle = WindowStyle.None;
                window.WindowState = WindowState.Normal;
                window.WindowState = WindowState.Maximized;
                break;
            case WindowMode.Maximized:
                window.WindowStyle = WindowStyle.SingleBorderWindow;
                window.WindowState = WindowState.Maximized;
                break;
            // Any other mode gives a normal bordered window.
            default:
                window.WindowStyle = WindowStyle.SingleBorderWindow;
                window.WindowState = WindowState.Normal;
                break;
        }
    }
}
