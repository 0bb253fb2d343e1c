/*
 * Declares three dialog calls, each taking an options object and returning true with the chosen
 * path in its out parameter.
 */
using System.Diagnostics.CodeAnalysis;

namespace CyroRex.PrismWpfApp.Modules.FileInteractivity.Abstractions
{
	public interface IFileInteractionService
	{
		/// <summary>
		/// NotNullWhen(true) lets nullable analysis treat filePath as non-null only after a true
		/// result.
		/// </summary>
		bool RaiseSaveFileDialog(SaveFileDialogOptions options, [NotNullWhen(true)] out string filePath);
		bool RaiseSelectFileDialog(SelectFileDialogOptions options, [NotNullWhen(true)] out string filePath);
		bool RaiseSelectDirectoryDialog(SelectDirectoryDialogOptions options, [NotNullWhen(true)] out string directoryPath);
	}
}
