/*
 * Holds settings shared by every dialog: a title fixed at construction and a settable initial
 * directory.
 */
namespace CyroRex.PrismWpfApp.Modules.FileInteractivity.Abstractions
{
	public abstract class SelectDialogOptionsBase
	{
		public SelectDialogOptionsBase(string title)
		{
			Title = title;
		}

		public string Title { get; }
		public string InitialDirectory { get; set; }
	}
}
