/*
 * Open-file dialog options; passing itself as TOpts makes the fluent filter methods return this
 * type.
 */
namespace CyroRex.PrismWpfApp.Modules.FileInteractivity.Abstractions
{
	public sealed class SelectFileDialogOptions : SelectFileDialogOptionsBase<SelectFileDialogOptions>
	{
		public SelectFileDialogOptions(string title)
			: base(title)
		{ }
	}
}
