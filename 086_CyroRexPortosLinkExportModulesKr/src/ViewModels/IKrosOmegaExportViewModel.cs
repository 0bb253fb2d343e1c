/*
 * Members a KrosOmega export view exposes: commands for syncing, PLU export and clearing status,
 * plus the last sync date and the sales export status.
 */
using System;
using System.Windows.Input;
using CyroRex.Portos.Link.ExportModules.KrosOmega.Models;

namespace CyroRex.Portos.Link.ExportModules.KrosOmega.ViewModels
{
    public interface IKrosOmegaExportViewModel
    {
        ICommand SyncCommand { get; }

        ICommand ExportPlusCommand { get; }

        ICommand ClearExportStatusCommand { get; }

        DateTime? LastSyncDate { get; }

        SaleExportStatus SaleExportStatus { get; }
    }
}
