/*
 * Stands in for the view model with no behaviour of its own. Commands and delete options are plain
 * settable properties that stay null until assigned, and the warnings list can be set only from a
 * subclass.
 */
using CyroRex.Portos.Link.Infrastructure.Models;
using System.Collections.Generic;
using System.Windows.Input;

namespace CyroRex.Portos.Link.ExportModules.Plus.ViewModels.Mocks
{
    public class PluExportViewModelMock : IPluExportViewModel
    {
        public PluExportViewModelMock()
        {
        }

        public bool HasWarnings
        {
            // The ?. operator turns a null Warnings into a null count, and null > 0 is false, so
            // an unset list reports no warnings rather than throwing.
            get { return Warnings?.Count > 0; }
        }

        public IReadOnlyCollection<Warning> Warnings { get; protected set; }

        public ICommand DeleteAllPlusCommand { get; set; }

        public ICommand ExportToXlsCommand { get; set; }

        public ICommand ExportToDbfCommand { get; set; }

        public ICommand ExportToCsvCommand { get; set; }

        public ICommand ImportFromXlsCommand { get; set; }

        public ICommand ImportFromDbfCommand { get; set; }

        public ICommand ImportFromCsvCommand { get; set; }

        public ICommand DismissWarningsCommand { get; set; }

        public StockContextDeleteOptionsViewModel DeleteOptions { get; set; }
    }
}
