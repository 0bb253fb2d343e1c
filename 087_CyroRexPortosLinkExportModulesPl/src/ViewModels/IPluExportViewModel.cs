/*
 * Describes what a PLU import/export view binds to: a warnings list with a flag for whether it has
 * entries, one command per import, export, delete-all and warning-dismissal action, and a delete
 * options model.
 */
using CyroRex.Portos.Link.Infrastructure.Models;
using System.Collections.Generic;
using System.Windows.Input;

namespace CyroRex.Portos.Link.ExportModules.Plus.ViewModels
{
    public interface IPluExportViewModel
    {
        bool HasWarnings { get; }

        IReadOnlyCollection<Warning> Warnings { get; }

        ICommand DeleteAllPlusCommand { get; }

        ICommand ExportToXlsCommand { get; }

        ICommand ExportToDbfCommand { get; }

        ICommand ExportToCsvCommand { get; }

        ICommand ImportFromXlsCommand { get; }

        ICommand ImportFromDbfCommand { get; }

        ICommand ImportFromCsvCommand { get; }

        ICommand DismissWarningsCommand { get; }

        StockContextDeleteOptionsViewModel DeleteOptions { get; }
    }
}
