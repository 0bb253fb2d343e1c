/*
 * Save-dialog options that add a suggested file name and an overwrite prompt, which starts
 * enabled.
 */
namespace CyroRex.PrismWpfApp.Modules.FileInteractivity.Abstractions
{
	public sealed class SaveFileDialogOptions : SelectFileDialogOptionsBase<SaveFileDialogOptions>
	{
		public SaveFileDialogOptions(string title)
			: base(title)
		{
			OverwritePrompt = true;
		}

		public string FileName { get; set; }
		public bool OverwritePrompt { get; set; }
	}
}
