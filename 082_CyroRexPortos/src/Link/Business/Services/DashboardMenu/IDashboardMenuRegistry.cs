/*
 * Adds or removes dashboard menu items by instance or by type. AddItem returns the registry, so
 * calls can be chained.
 */
namespace CyroRex.Portos.Link.Business.Services.DashboardMenu
{
	public interface IDashboardMenuRegistry
	{
		IDashboardMenuRegistry AddItem(IDashboardMenuItem item);

		IDashboardMenuRegistry AddItem<T>()
			where T : IDashboardMenuItem;

		bool RemoveItem(IDashboardMenuItem item);

		bool RemoveItem<T>()
			where T : IDashboardMenuItem;
	}
}
