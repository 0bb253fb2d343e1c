/*
 * Implements the view model interface with settable properties and sample values: the current
 * local time and a SaleExportStatusMock. The commands stay null, so the view's bindings have data
 * without any services.
 */
using System;
using System.Windows.Input;
using CyroRex.Portos.Link.ExportModules.KrosOmega.Models;

namespace CyroRex.Portos.Link.ExportModules.KrosOmega.ViewModels.Mocks
{
    internal class KrosOmegaExportViewModelMock : IKrosOmegaExportViewModel
    {

        public KrosOmegaExportViewModelMock()
        {
            // Local time here, whereas OnSync in the real view model stores UTC.
            this.LastSyncDate = DateTime.Now;
            this.SaleExportStatus = new SaleExportStatusMock();
        }


        public ICommand ClearExportStatusCommand { get; set; }
        public ICommand SyncCommand { get; set; }
        public ICommand ExportPlusCommand { get; set; }
        public DateTime? LastSyncDate { get; set; }
        public SaleExportStatus SaleExportStatus { get; set; }
    }
}
