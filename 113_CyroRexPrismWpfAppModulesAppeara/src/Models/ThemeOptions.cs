namespace CyroRex.PrismWpfApp.Modules.Appearance.Models;

/// <summary>
/// What the theme service applies: the window mode (null leaves the window as it is), the base
/// theme, the colors and the animation frame rate.
/// </summary>
internal class ThemeOptions
{
    public WindowMode? WindowMode { get; set; }

    public ThemeMode ThemeMode { get; set; }

    public string? PrimaryColorArgb { get; set; }

    public string? SecondaryColorArgb { get; set; }

    public bool AdjustColors { get; set; } = true;

    public int AnimationsFrameRate { get; set; } = 30;
}
