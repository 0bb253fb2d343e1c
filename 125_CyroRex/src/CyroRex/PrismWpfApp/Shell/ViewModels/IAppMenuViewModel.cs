/*
 * Contract for the app menu's view model: commands to open the menu, close it, and invoke an item
 * then close, plus a collection view of items. It also carries an optional total badge number,
 * with events for total changes and item selection.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using CyroRex.PrismWpfApp.Abstractions.Services.AppMenu;

namespace CyroRex.PrismWpfApp.Shell.ViewModels;

internal interface IAppMenuViewModel
{
    event EventHandler<uint?> TotalBadgeNumberChanged;
    event EventHandler<IAppMenuItem> ItemSelected;

    /// <summary>
    /// Open app menu command.
    /// </summary>
    ICommand OpenAppMenuCommand { get; }

    /// <summary>
    /// Close app menu command.
    /// </summary>
    ICommand CloseAppMenuCommand { get; }

    ICommand InvokeItemAndCloseAppMenuCommand { get; }

    uint? TotalBadgeNumber { get; }

    ICollectionView CollectionView { get; }
}
