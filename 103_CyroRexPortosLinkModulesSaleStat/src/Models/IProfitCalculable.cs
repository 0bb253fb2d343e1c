/*
 * VAT-exclusive revenue and cost getters, shared by each statistics level.
 */
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.SaleStats.Models;

internal interface IProfitCalculable
{
    Price GetRevenueWithoutVat();

    Price GetCostWithoutVat();
}
