/*
 * Window layout choice; legacy migration maps only Normal and Maximized into it.
 */
namespace CyroRex.PrismWpfApp.Modules.Appearance.Models;

internal enum WindowMode
{
    Maximized,
    Normal,
    FullScreen
}
