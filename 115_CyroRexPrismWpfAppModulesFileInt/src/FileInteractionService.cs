/*
 * Shows modal Windows Forms dialogs for saving a file, opening a file or picking a folder, and
 * returns the chosen path. Each method creates a dialog, applies the caller's options through
 * BindTo, and shows it. It returns true only when the user confirms with OK. The using
 * declarations dispose each dialog once its method ends.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using CyroRex.PrismWpfApp.Modules.FileInteractivity.Abstractions;

namespace CyroRex.PrismWpfApp.Modules.FileInteractivity
{
    internal sealed class FileInteractionService : IFileInteractionService
    {
        public bool RaiseSaveFileDialog(SaveFileDialogOptions options, [NotNullWhen(true)] out string? filePath)
        {
            // CheckFileExists is false so a new file name can be entered, and CheckPathExists true
            // means its folder must already exist.
            using var saveFileDialog = new SaveFileDialog
            {
                CheckFileExists = false,
                CheckPathExists = true,
            };
            options.BindTo(saveFileDialog);

            var result = saveFileDialog.ShowDialog() == DialogResult.OK;
            // The path is null whenever the result is false, which matches the NotNullWhen(true)
            // annotation for callers.
            filePath = result ? saveFileDialog.FileName : null;
            return result;
        }

        public bool RaiseSelectFileDialog(SelectFileDialogOptions options, [NotNullWhen(true)] out string? filePath)
        {
            using var openFileDialog = new OpenFileDialog
            {
                CheckFileExists = false,
                CheckPathExists = true,
                Multiselect = false,
            };
            options.BindTo(openFileDialog);

            var result = openFileDialog.ShowDialog() == DialogResult.OK;
            filePath = result ? openFileDialog.FileName : null;
            return result;
        }

        public bool RaiseSelectDirectoryDialog(SelectDirectoryDialogOptions options, [NotNullWhen(true)] out string? directoryPath)
        {
            using var folderBrowserDialog = new FolderBrowserDialog();
            options.BindTo(folderBrowserDialog);

            var result = folderBrowserDialog.ShowDialog() == DialogResult.OK;
            directoryPath = result ? folderBrowserDialog.SelectedPath : null;
            return result;
        }
    }
}
