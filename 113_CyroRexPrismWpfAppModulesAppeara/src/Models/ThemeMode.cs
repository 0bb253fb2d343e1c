/*
 * Theme choice; the form offers all three values as combo box options.
 */
namespace CyroRex.PrismWpfApp.Modules.Appearance.Models;

internal enum ThemeMode
{
    Light,
    Dark,
    Inherit
}
