/*
 * Read-only view of the module's settings: whether the module is active.
 */
namespace CyroRex.Portos.Link.Modules.SaleStats.Configuration.Models;

internal interface ISaleStatsModuleSettings
{
    bool IsActive { get; }
}
