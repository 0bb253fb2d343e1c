/*
 * Settings record whose nullable IsActive resolves to true through the explicit interface view
 * whenever it is unset.
 */
namespace CyroRex.Portos.Link.Modules.SaleStats.Configuration.Models;

internal sealed class SaleStatsModuleSettingsDto :
    ISaleStatsModuleSettings
{
    public const bool IsActiveFallbackValue = true;

    public bool? IsActive { get; set; }

    bool ISaleStatsModuleSettings.IsActive => IsActive ?? IsActiveFallbackValue;
}
