using Prism.Regions;

namespace CyroRex.PrismWpfApp.Core.Navigation;

/// <summary>
/// Told which navigation, selection and title providers the views of a region offer.
/// </summary>
public interface IAppNavigationInfoAware
{
    void NavigationProviderAdded(IRegion region, ISupportNavigationInfo provider);

    void NavigationProviderRemoved(IRegion region, ISupportNavigationInfo provider);

    void SelectionProviderAdded(IRegion region, ISupportSelection provider);

    void SelectionProviderRemoved(IRegion region, ISupportSelection provider);

    void TitleProviderAdded(IRegion region, ISupportTitle provider);

    void TitleProviderRemoved(IRegion region, ISupportTitle provider);
}
