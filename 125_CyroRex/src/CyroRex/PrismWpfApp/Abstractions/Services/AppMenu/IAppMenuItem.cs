using System;
using System.Windows.Input;

namespace CyroRex.PrismWpfApp.Abstractions.Services.AppMenu;

/// <summary>
/// An entry of the app menu.
/// </summary>
public interface IAppMenuItem
{
    string Title { get; }

    string? Tooltip { get; }

    /// <summary>
    /// Name of a MaterialDesign PackIconKind value.
    /// </summary>
    string? PackIconKind { get; }

    ICommand Command { get; }

    uint? BadgeNumber { get; }

    int SortHint { get; }

    bool IsVisible { get; }

    /// <summary>
    /// The navigation target the entry stands for; the menu selects the entry when the content
    /// region navigates there.
    /// </summary>
    Uri Uri { get; }

    event EventHandler? BadgeNumberChanged;

    event EventHandler<bool>? IsVisibleChanged;
}
