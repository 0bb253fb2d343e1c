/*
 * Implements the export view model interface with no behaviour. Only the delete options get a real
 * instance, and every command property holds null.
 */
using System.Windows.Input;

namespace CyroRex.Portos.Link.Modules.Plus.ViewModels.Mocks
{
    internal sealed class PlusExportViewModelMock : IPlusExportViewModel
    {
        public IDeleteStockOptionsViewModel DeleteOptions { get; } = new DeleteStockOptionsViewModel();

        /// <summary>
        /// The null-forgiving default stores null without a nullable warning, so nothing here may
        /// call Execute on these commands.
        /// </summary>
        public ICommand ExportToCsvCommand { get; } = default!;

        public ICommand ExportToXlsCommand { get; } = default!;

        public ICommand ImportFromCsvCommand { get; } = default!;

        public ICommand ImportFromXlsCommand { get; } = default!;

        public ICommand DeleteAllPlusCommand { get; } = default!;
    }
}
