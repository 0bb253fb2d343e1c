namespace CyroRex.PrismWpfApp.Abstractions.Services.Drawers;

/// <summary>
/// Opens and closes the shell's drawers.
/// </summary>
public interface IAppDrawerService
{
    IReadOnlyDrawersState DrawersState { get; }

    void OpenDrawer(Drawer drawer, bool isModal);

    void CloseDrawer(Drawer drawer);
}
