/*
 * Declares what a customer export view model exposes: whether warnings exist, the warnings as a
 * read-only collection, and a command to dismiss them.
 */
using CyroRex.Portos.Link.Infrastructure.Models;
using System.Collections.Generic;
using System.Windows.Input;

namespace CyroRex.Portos.Link.ExportModules.Customers.ViewModels
{
    public interface ICustomerExportViewModel
    {
        bool HasWarnings { get; }
        IReadOnlyCollection<Warning> Warnings { get; }
        ICommand DismissWarningsCommand { get; }
    }
}
