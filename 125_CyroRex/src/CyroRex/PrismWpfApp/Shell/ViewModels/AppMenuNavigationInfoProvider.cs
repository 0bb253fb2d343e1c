/*
 * Feeds the app menu's title, badge text and open command to the shell's navigation area. The
 * constructor subscribes to two menu events. Selecting an item copies its title into Title. A
 * badge-number change is rendered as text in NavigationIconBadgeContent. Both properties notify
 * bindings through SetProperty, and NavigationCommand is the menu's open command, read once.
 */
using CyroRex.PrismWpfApp.Core.Mvvm;
using CyroRex.PrismWpfApp.Core.Navigation.RegionContentInfoAware;
using System;
using CyroRex.PrismWpfApp.Abstractions.Services.AppMenu;
using System.Windows.Input;
using System.Globalization;

namespace CyroRex.PrismWpfApp.Shell.ViewModels;

sealed class AppMenuNavigationInfoProvider : BindableBaseEx, IAppMenuNavigationInfoProvider
{
    string title;
    string navigationIconBadgeContent;
    private readonly IAppMenuViewModel appMenu;

    public MaterialDesignThemes.Wpf.PackIconKind NavigationIcon { get; } = MaterialDesignThemes.Wpf.PackIconKind.Menu;
    public string NavigationIconTooltip { get; } = "Hlavná ponuka";

    public AppMenuNavigationInfoProvider(IAppMenuViewModel appMenu)
    {
        this.appMenu = appMenu ?? throw new ArgumentNullException(nameof(appMenu));
        this.appMenu.TotalBadgeNumberChanged += OnAppMenuTotalBadgeNumberChanged;
        this.appMenu.ItemSelected += OnItemSelected;

        // Read once here, so the property keeps this command object for the provider's lifetime.
        NavigationCommand = appMenu.OpenAppMenuCommand;
        title = "";
    }

    void OnItemSelected(object? sender, IAppMenuItem? menuItem)
    {
        // A null item or a null title clears the title to an empty string instead of leaving the
        // previous one.
        Title = menuItem?.Title ?? "";
    }

    public string Title
    {
        get => title;
        private set => SetProperty(ref title, value);
    }

    public string NavigationIconBadgeContent
    {
        get => navigationIconBadgeContent;
        private set => SetProperty(ref navigationIconBadgeContent, value);
    }

    public ICommand NavigationCommand { get; }

    void OnAppMenuTotalBadgeNumberChanged(object? sender, uint? badgeNumber)
    {
        // Invariant culture keeps the digits independent of the UI culture, so 12 becomes "12". A
        // null number gives null, which clears the badge.
        NavigationIconBadgeContent = badgeNumber.HasValue ? badgeNumber.Value.ToString(CultureInfo.InvariantCulture) : null;
    }
}
