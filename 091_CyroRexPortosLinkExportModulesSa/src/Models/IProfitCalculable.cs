using CyroRex.Math;

namespace CyroRex.Portos.Link.ExportModules.SaleStats.Models
{
    /// <summary>
    /// Shared by PLUs, categories and groups, so profit, margin and markup work at each level.
    /// </summary>
    internal interface IProfitCalculable
    {
        /// <summary>
        /// "Výnosy" (Revenue) versus "Vlastné výkony a vlastná činnosť"
        /// </summary>
        Money GetRevenueWithoutVat();

        /// <summary>
        /// "Náklady" (Costs)
        /// </summary>
        Money GetCostWithoutVat();
    }
}
