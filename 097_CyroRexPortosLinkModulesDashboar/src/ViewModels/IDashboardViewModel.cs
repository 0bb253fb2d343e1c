/*
 * View model contract exposing the tile view the dashboard binds.
 */
using System.ComponentModel;

namespace CyroRex.Portos.Link.Modules.Dashboard.ViewModels;

internal interface IDashboardViewModel
{
	ICollectionView CollectionView { get; }
}
