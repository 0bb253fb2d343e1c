/*
 * File and folder selection dialogs. Each method returns a bool and hands the chosen path back
 * through its out parameter. Extension filters are passed as params.
 */
namespace CyroRex.Portos.Link.Infrastructure.Services
{
    public interface IFileInteractionService
    {
        bool RaiseSaveFileDialog(out string filePath, string title, string fileName, params FileExtensionFilter[] fileExtensionFilters);

        bool RaiseOpenFileDialog(out string filePath, string title, params FileExtensionFilter[] filters);

        bool RaiseOpenFileDialog(out string filePath, string title, string initialDirectory, params FileExtensionFilter[] filters);

        /// <summary>
        /// initialDirectory defaults to null when it is omitted.
        /// </summary>
        bool RaiseSelectDirectory(out string directoryPath, string title, string initialDirectory = null);
    }
}
