/*
 * Collects extension filters in insertion order and offers fluent add methods that return the
 * concrete options type, so calls chain as in new
 * SaveFileDialogOptions(title).AddCsvExtensionFilter().AddAllExtensionsFilter(). The
 * self-referencing TOpts constraint is what makes the cast back to TOpts succeed, because both
 * concrete subclasses pass themselves as TOpts.
 */
using System.Collections.Generic;

namespace CyroRex.PrismWpfApp.Modules.FileInteractivity.Abstractions
{
	public abstract class SelectFileDialogOptionsBase<TOpts> : SelectDialogOptionsBase
		where TOpts : SelectFileDialogOptionsBase<TOpts>
	{
		/// <summary>
		/// Written only through AddExtensionFilter; Filters hands it out typed as a read-only
		/// collection.
		/// </summary>
		private readonly List<FileExtensionFilter> filters;

		public SelectFileDialogOptionsBase(string title)
			: base(title)
		{
			filters = new List<FileExtensionFilter>();
		}

		public IReadOnlyCollection<FileExtensionFilter> Filters => filters;

		public TOpts AddExtensionFilter(FileExtensionFilter extensionFilter)
		{
			// Null and duplicate filters are appended as given, and Filters lists them in the
			// order they were added.
			filters.Add(extensionFilter);

			// Returning the concrete type keeps subclass members such as FileName reachable in the
			// same chain.
			return (TOpts)this;
		}

		public TOpts AddAllExtensionsFilter()
		{
			// The extension "*" covers any file, while the other helpers below pass literal
			// extensions without a leading dot.
			return AddExtensionFilter(new FileExtensionFilter("Všetky súbory", "*"));
		}

		public TOpts AddZipExtensionFilter()
		{
			return AddExtensionFilter(new FileExtensionFilter("ZIP archív", "ZIP"));
		}

		public TOpts AddPemExtensionsFilter()
		{
			return AddExtensionFilter(new FileExtensionFilter("PEM súbor", "pem"));
		}

		public TOpts AddDbfExtensionFilter()
		{
			return AddExtensionFilter(new FileExtensionFilter("DBF súbor", "DBF"));
		}

		public TOpts AddCsvExtensionFilter()
		{
			return AddExtensionFilter(new FileExtensionFilter("CSV súbor", "CSV"));
		}

		public TOpts AddTsvExtensionFilter()
		{
			return AddExtensionFilter(new FileExtensionFilter("TSV súbor", "TSV"));
		}

		public TOpts AddTxtExtensionFilter()
		{
			return AddExtensionFilter(new FileExtensionFilter("Textový súbor", "TXT"));
		}

		public TOpts AddXlsExtensionFilter()
		{
			return AddExtensionFilter(new FileExtensionFilter("Zošit programu Excel 97-2003", "XLS"));
		}

		public TOpts AddXlsxExtensionFilter()
		{
			return AddExtensionFilter(new FileExtensionFilter("Zošit programu Excel", "XLSX"));
		}
	}
}
