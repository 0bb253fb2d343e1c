/*
 * Commands for CSV and XLS export and import and for deleting all Plus, with the delete options
 * shown next to the delete-all command.
 */
using System.Windows.Input;

namespace CyroRex.Portos.Link.Modules.Plus.ViewModels;

internal interface IPlusExportViewModel
{
    ICommand ExportToCsvCommand { get; }

    ICommand ExportToXlsCommand { get; }

    ICommand ImportFromCsvCommand { get; }

    ICommand ImportFromXlsCommand { get; }
    
    ICommand DeleteAllPlusCommand { get; }
    
    IDeleteStockOptionsViewModel DeleteOptions { get; }
}
