/*
 * Describes the menu entry that opens the analytical stats view. It has a fixed title and
 * description, takes its navigation target from ViewNames, and copies its sort order and active
 * flag from the module settings when it is built.
 */
namespace CyroRex.Portos.Link.ExportModules.AnalyticalStats
{
    using System;

    using Infrastructure.Models;

    using CyroRex.Portos.Link.ExportModules.AnalyticalStats.Resources;

    internal sealed class AnalyticalStatsMenuItem : IMenuItem
    {
        public string Title { get; } = "Štatistiky analytických skupín";

        public string Description { get; } = "Sumárna štatistika predaja podľa analytických skupín.";

        public string TargetViewName { get; } = ViewNames.AnalyticalStatsViewModel;

        public AnalyticalStatsMenuItem(IAnalyticalStatsModuleSettings settings)
        {
            if (settings == null)
            {
                throw new ArgumentNullException(nameof(settings));
            }

            // These values are read once here, so later settings changes do not reach an item that
            // already exists.
            this.SortHint = settings.SortHint;
            this.IsActive = settings.IsActive;
        }

        public int SortHint { get; }

        public bool IsActive { get; }

    }
}
