/*
 * Holds the navigation name shared by view registration and menu Uri.
 */
namespace CyroRex.Portos.Link.Modules.Dashboard.Navigation
{
	internal static class ViewNames
	{
		public const string DashboardView = nameof(DashboardView);
	}
}
