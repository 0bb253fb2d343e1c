/*
 * Navigation view names; the value of each constant equals its own identifier, through nameof.
 */
namespace CyroRex.Portos.Link.Modules.Plus.Navigation;

internal static class ViewNames
{
	public const string PlusExportView = nameof(PlusExportView);
}
