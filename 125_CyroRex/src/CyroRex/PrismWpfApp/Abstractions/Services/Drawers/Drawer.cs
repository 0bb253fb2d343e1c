namespace CyroRex.PrismWpfApp.Abstractions.Services.Drawers;

/// <summary>
/// The shell's drawers.
/// </summary>
public enum Drawer
{
    AppMenu,
}
