/*
 * Directory-dialog options add nothing beyond the shared title and initial directory.
 */
namespace CyroRex.PrismWpfApp.Modules.FileInteractivity.Abstractions
{
	public sealed class SelectDirectoryDialogOptions : SelectDialogOptionsBase
	{
		public SelectDirectoryDialogOptions(string title)
			: base(title)
		{
		}
	}
}
