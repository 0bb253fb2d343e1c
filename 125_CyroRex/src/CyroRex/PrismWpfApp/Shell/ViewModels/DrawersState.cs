using CyroRex.PrismWpfApp.Abstractions.Services.Drawers;
using CyroRex.PrismWpfApp.Core.Mvvm;
using System;

namespace CyroRex.PrismWpfApp.Shell.ViewModels;

/// <summary>
/// Which of the shell's drawers is open.
/// </summary>
sealed class DrawersState : BindableBaseEx, IDrawersState
{
    private bool isAppMenuOpen;
    private bool isModal;

    public bool IsAppMenuOpen
    {
        get => isAppMenuOpen;
        private set => SetProperty(ref isAppMenuOpen, value);
    }

    public bool IsModal
    {
        get => isModal;
        private set => SetProperty(ref isModal, value);
    }

    public void Open(Drawer drawer, bool isModal)
    {
        switch (drawer)
        {
            case Drawer.AppMenu:
                IsModal = isModal;
                IsAppMenuOpen = true;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(drawer));
        }
    }

    public void Close(Drawer drawer)
    {
        switch (drawer)
        {
            case Drawer.AppMenu:
                IsAppMenuOpen = false;
                IsModal = false;
                break;
            default:
                throw new ArgumentOutOfRangeException(nameof(drawer));
        }
    }
}
