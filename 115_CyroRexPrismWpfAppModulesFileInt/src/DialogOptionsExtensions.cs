/*
 * Copies caller-supplied dialog option objects onto Windows Forms dialogs before they are shown.
 * Each BindTo overload checks both arguments for null, then copies the options onto the dialog's
 * properties. For most string options, an empty or null value leaves the dialog's own default in
 * place. Filter lists are turned into the pipe-separated format that file dialogs expect through
 * ToDialogFilterString.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using CyroRex.PrismWpfApp.Modules.FileInteractivity.Abstractions;

namespace CyroRex.PrismWpfApp.Modules.FileInteractivity
{
    internal static class DialogOptionsExtensions
    {
        public static void BindTo(this SelectDirectoryDialogOptions options, FolderBrowserDialog dialog)
        {
            if (options is null)
            {
                throw new ArgumentNullException(nameof(options));
            }
            if (dialog is null)
            {
                throw new ArgumentNullException(nameof(dialog));
            }
            
            // Title is copied even when it is null or empty, unlike InitialDirectory below.
            dialog.Description = options.Title;

            // A null or empty directory leaves SelectedPath at the dialog's default, so the
            // browser opens at its usual start location.
            if (!string.IsNullOrEmpty(options.InitialDirectory))
            {
                dialog.SelectedPath = options.InitialDirectory;
            }
        }

        public static void BindTo(this SaveFileDialogOptions options, SaveFileDialog dialog)
        {
            if (options is null)
            {
                throw new ArgumentNullException(nameof(options));
            }
            if (dialog is null)
            {
                throw new ArgumentNullException(nameof(dialog));
            }

            if (!string.IsNullOrEmpty(options.Title))
            {
                dialog.Title = options.Title;
            }
            if (!string.IsNullOrEmpty(options.FileName))
            {
                dialog.FileName = options.FileName;
            }
            if (!string.IsNullOrEmpty(options.InitialDirectory))
            {
                dialog.InitialDirectory = options.InitialDirectory;
            }

            // OverwritePrompt is a plain bool, so it is always copied, with no check for an unset
            // value.
            dialog.OverwritePrompt = options.OverwritePrompt;

            // With no filters, Filter is not set and the dialog keeps its default, which lists all
            // files.
            if (options.Filters.Count > 0)
            {
                dialog.Filter = options.Filters.ToDialogFilterString();
            }
        }

        public static void BindTo(this SelectFileDialogOptions options, OpenFileDialog dialog)
        {
            if (options is null)
            {
                throw new ArgumentNullException(nameof(options));
            }
            if (dialog is null)
            {
                throw new ArgumentNullException(nameof(dialog));
            }

            dialog.Title = options.Title;

            if (!string.IsNullOrEmpty(options.InitialDirectory))
            {
                dialog.InitialDirectory = options.InitialDirectory;
            }
            if (options.Filters.Count > 0)
            {
                dialog.Filter = options.Filters.ToDialogFilterString();
            }
        }

        public static string ToDialogFilterString(this IEnumerable<FileExtensionFilter> filters)
        {
            if (filters is null)
            {
                throw new ArgumentNullException(nameof(filters));
            }

            // Each filter becomes a description and a pattern. For example, Description "Text
            // files" with Extension "txt" gives "Text files (*.txt)|*.txt".
            IEnumerable<string> dialogFilterPieces = filters.Select(f => $"{f.Description} (*.{f.Extension})|*.{f.Extension}");

            // Pieces are joined with "|", so two filters give "A (*.a)|*.a|B (*.b)|*.b". An empty
            // sequence gives an empty string.
            return string.Join("|", dialogFilterPieces);
        }
    }
}
