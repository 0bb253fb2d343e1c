/*
 * Immutable description-and-extension pair passed to file dialogs through IFileInteractionService.
 * Both values are validated once, in the constructor.
 */
using System;

namespace CyroRex.Portos.Link.Infrastructure.Services
{
    public sealed class FileExtensionFilter
    {
        public FileExtensionFilter(string description, string extension)
        {
            if (string.IsNullOrWhiteSpace(description))
            {
                throw new ArgumentException("Invalid description", nameof(description));
            }

            if (string.IsNullOrWhiteSpace(extension))
            {
                throw new ArgumentException("Invalid extension", nameof(extension));
            }

            // Both values are stored exactly as given, with no trimming or reformatting, so
            // readers of Extension see the caller's text unchanged.
            Description = description;
            Extension = extension;
        }

        public string Description { get; }

        public string Extension { get; }
    }
}
