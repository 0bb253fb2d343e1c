/*
 * Describes the menu entry that opens the KrosOmega export view. The title, description and target
 * view name are fixed, while the sort position and active flag are copied from the module
 * settings.
 */
using CyroRex.Portos.Link.ExportModules.KrosOmega.Configuration;
using CyroRex.Portos.Link.Infrastructure.Models;
using System;

namespace CyroRex.Portos.Link.ExportModules.KrosOmega
{
    internal sealed class KrosOmegaExportMenuItem : IMenuItem
    {
        public string Title { get; } =
            "KROS Omega";
        public string Description { get; } =
            "Synchronizácia tovarov a predaja s programom Kros Omega.";
        public string TargetViewName { get; } =
            "KrosOmegaExportView";

        /// <summary>
        /// Throws on null settings. SortHint and IsActive are read only here, so a later change to
        /// the settings does not reach an item that already exists.
        /// </summary>
        public KrosOmegaExportMenuItem(IKrosOmegaModuleSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }
            this.SortHint = settings.SortHint;
            this.IsActive = settings.IsActive;
        }

        public int SortHint { get; }
        public bool IsActive { get; }
    }
}
