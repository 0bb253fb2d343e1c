/*
 * Shows the standard folder, open-file and save-file dialogs. Each returns a bool result plus an
 * out path that is null unless the user confirmed. The folder picker comes from Windows Forms and
 * is disposed after use, while the file dialogs are the Microsoft.Win32 ones. The open and save
 * methods share one helper that builds the dialog filter string.
 */
using CyroRex.Portos.Link.Infrastructure.Services;
using System;
using System.Linq;
using System.Windows.Forms;

namespace CyroRex.Portos.Link.Modules.InteractionModule.Services
{
    internal class FileInteractionService : IFileInteractionService
    {
        public FileInteractionService()
        {
        }

        public bool RaiseSelectDirectory(out string directoryPath, string title, string selectedPath = null)
        {
            using (var dialog = new FolderBrowserDialog())
            {
                dialog.Description = title;
                // A null or empty selectedPath leaves the dialog's own default starting folder in
                // place.
                if (!string.IsNullOrEmpty(selectedPath))
                {
                    dialog.SelectedPath = selectedPath;
                }
                var res = dialog.ShowDialog() == DialogResult.OK;
                directoryPath = res ? dialog.SelectedPath : null;
                return res;
            }
        }

        public bool RaiseOpenFileDialog(out string filePath, string title, params FileExtensionFilter[] filters)
        {
            // Forwards with a null initial directory, which the overload below treats as keeping
            // the dialog's default.
            return RaiseOpenFileDialog(out filePath, title, null, filters);
        }

        public bool RaiseOpenFileDialog(out string filePath, string title, string initialDirectory, params FileExtensionFilter[] filters)
        {
            // CheckFileExists is off, so the dialog accepts a name for a file that does not exist
            // yet; only the folder part must exist.
            var dialog = new Microsoft.Win32.OpenFileDialog { Title = title, CheckFileExists = false, CheckPathExists = true, Multiselect = false };
            if (!string.IsNullOrEmpty(initialDirectory))
            {
                dialog.InitialDirectory = initialDirectory;
            }

            // The filter helper throws on an empty array, so it is called only when at least one
            // filter was passed.
            if (filters.Count() > 0)
            {
                dialog.Filter = FiltersToDialogFilterString(filters);
            }

            var res = dialog.ShowDialog();
            // ShowDialog returns bool?, and GetValueOrDefault maps a null result to false, the
            // same as cancelling.
            filePath = res.GetValueOrDefault() ? dialog.FileName : null;
            return res.GetValueOrDefault();
        }

        public bool RaiseSaveFileDialog(out string filePath, string title, string fileName, params FileExtensionFilter[] filters)
        {
            var dialog = new Microsoft.Win32.SaveFileDialog { Title = title, CheckFileExists = false, CheckPathExists = true, FileName = fileName };
            if (filters.Length > 0)
            {
                dialog.Filter = FiltersToDialogFilterString(filters);
            }

            var res = dialog.ShowDialog();
            filePath = res.GetValueOrDefault() ? dialog.FileName : null;
            return res.GetValueOrDefault();
        }

        /// <summary>
        /// Builds the Filter property as description|pattern pairs joined by "|". For example,
        /// filters Text/txt and Log/log give "Text (*.txt)|*.txt|Log (*.log)|*.log".
        /// </summary>
        private string FiltersToDialogFilterString(params FileExtensionFilter[] filters)
        {
            if (filters.Length == 0)
            {
                throw new ArgumentException("At least one file filter is required.");
            }

            return string.Join("|", filters.Select(f => $"{f.Description} (*.{f.Extension})|*.{f.Extension}"));
        }
    }
}
