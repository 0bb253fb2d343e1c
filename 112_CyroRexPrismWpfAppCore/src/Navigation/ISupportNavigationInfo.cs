/*
 * Default-implemented interface that a view or view-model implements to describe its navigation
 * entry. It supplies an optional command, tooltip and badge, and a home-outline icon by default.
 */
using System.Windows.Input;
using MaterialDesignThemes.Wpf;

namespace CyroRex.PrismWpfApp.Core.Navigation;

public interface ISupportNavigationInfo
{
    public ICommand? NavigationCommand
    {
        get => default;
    }

    public PackIconKind NavigationIcon
    {
        get => PackIconKind.HomeOutline;
    }

    public string? NavigationIconTooltip
    {
        get => default;
    }

    public string? NavigationIconBadgeContent
    {
        get => default;
    }
}
