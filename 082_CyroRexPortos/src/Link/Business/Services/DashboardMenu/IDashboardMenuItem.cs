/*
 * A dashboard menu entry: its command, texts, sort hint and active flag.
 */
using System.Windows.Input;

namespace CyroRex.Portos.Link.Business.Services.DashboardMenu
{
	public interface IDashboardMenuItem
	{
		public ICommand Command { get; }
		public string Title { get; }
		public string Description { get; }

		int SortHint { get; }
		bool IsActive { get; }
	}
}
