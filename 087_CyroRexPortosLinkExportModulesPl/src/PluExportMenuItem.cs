/*
 * Builds the product menu entry that points at the view registered as "PluExportView". Its title,
 * description and target view are fixed, and its sort position and active flag are copied from the
 * injected module settings.
 */
using CyroRex.Portos.Link.ExportModules.Plus.Configuration;
using CyroRex.Portos.Link.Infrastructure.Models;
using System;

namespace CyroRex.Portos.Link.ExportModules.Plus
{
    internal sealed class PluExportMenuItem : IMenuItem
    {
        public string Title { get; } = "Tovar";
        public string Description { get; } = "Export a import tovarov v systéme PORTOS.";
        public string TargetViewName { get; } = "PluExportView";

        public PluExportMenuItem(IPluModuleSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            // These are read once here, so later changes to the settings object do not move or
            // enable an entry that has already been built.
            SortHint = settings.SortHint;
            IsActive = settings.IsActive;
        }

        public int SortHint { get; }

        public bool IsActive { get; }
    }
}
