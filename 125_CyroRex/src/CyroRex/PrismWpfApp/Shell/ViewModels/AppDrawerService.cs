/*
 * Wraps the drawer state passed to the constructor and exposes it both writable and read-only; the
 * explicit interface's open and close calls forward directly to that same instance.
 */
using CyroRex.PrismWpfApp.Abstractions.Services.Drawers;
using System;

namespace CyroRex.PrismWpfApp.Shell.ViewModels;

sealed class AppDrawerService : IAppDrawerService
{
    public AppDrawerService(IDrawersState state)
    {
        DrawerState = state ?? throw new ArgumentNullException(nameof(state));
    }

    public IDrawersState DrawerState { get; }

    public IReadOnlyDrawersState DrawersState => DrawerState;

    void IAppDrawerService.OpenDrawer(Drawer drawer, bool isModal) => DrawerState.Open(drawer, isModal);

    void IAppDrawerService.CloseDrawer(Drawer drawer) => DrawerState.Close(drawer);
}
