/*
 * Menu entry for the sale stats export, with a fixed title, description and target view name, and
 * a sort position and active flag read from the module settings.
 */
using CyroRex.Portos.Link.ExportModules.SaleStats.Configuration;
using CyroRex.Portos.Link.Infrastructure.Models;

namespace CyroRex.Portos.Link.ExportModules.SaleStats;

internal sealed class SaleStatsExportMenuItem : IMenuItem
{
    public string Title { get; } = "Štatistiky predaja";

    public string Description { get; } = "Exportuje štatistiky predaja obsahujúce rozpis trižeb a nákladov podľa tovarových skupín a tovarov.";

    public string TargetViewName { get; } = "SaleStatsExportView";

    public SaleStatsExportMenuItem(ISaleStatsExportModuleSettings settings)
    {
        if (settings is null)
        {
            throw new ArgumentNullException(nameof(settings));
        }

        // Both values are copied once here, so later changes to the settings do not reach an item
        // that already exists.
        SortHint = settings.SortHint;
        IsActive = settings.IsActive;
    }

    public int SortHint { get; }

    public bool IsActive { get; }
}
