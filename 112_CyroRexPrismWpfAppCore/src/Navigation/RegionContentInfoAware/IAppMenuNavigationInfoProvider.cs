namespace CyroRex.PrismWpfApp.Core.Navigation.RegionContentInfoAware;

/// <summary>
/// The shell's default navigation and title source: the app menu.
/// </summary>
public interface IAppMenuNavigationInfoProvider : ISupportNavigationInfo, ISupportTitle
{
}
