/*
 * Applies theme options; the settings form calls it after prefill and after valid edits.
 */
using CyroRex.PrismWpfApp.Modules.Appearance.Models;

namespace CyroRex.PrismWpfApp.Modules.Appearance.Services;

internal interface IThemeService
{
    void AdjustTheme(ThemeOptions options);
}
