using System.ComponentModel;

namespace CyroRex.PrismWpfApp.Abstractions.Services.Drawers;

/// <summary>
/// Which of the shell's drawers is open, for the shell to bind to.
/// </summary>
public interface IReadOnlyDrawersState : INotifyPropertyChanged
{
    bool IsAppMenuOpen { get; }

    /// <summary>
    /// True while the open drawer must be closed before the rest of the window can be used.
    /// </summary>
    bool IsModal { get; }
}

public interface IDrawersState : IReadOnlyDrawersState
{
    void Open(Drawer drawer, bool isModal);

    void Close(Drawer drawer);
}
