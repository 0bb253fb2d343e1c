/*
 * Pairs a display description with a file extension for dialog filters. Both values are required
 * and cannot change after construction.
 */
using System;

namespace CyroRex.PrismWpfApp.Modules.FileInteractivity.Abstractions
{
	public sealed class FileExtensionFilter
	{
		public FileExtensionFilter(string description, string extension)
		{
			// A null description or extension throws ArgumentNullException, but empty strings are
			// accepted.
			Description = description ?? throw new ArgumentNullException(nameof(description));
			Extension = extension ?? throw new ArgumentNullException(nameof(extension));
		}

		public string Description { get; }
		public string Extension { get; }
	}
}
