/*
 * Extension methods that derive profit figures from any IProfitCalculable, so groups, categories
 * and PLUs share one formula built on their revenue and cost without VAT.
 */
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.Modules.SaleStats.Models;

internal static class ProfitCalculableExtensions
{
    public static Price GetProfit(this IProfitCalculable self)
    {
        if (self is null)
        {
            throw new ArgumentNullException(nameof(self));
        }

        return self.GetRevenueWithoutVat() - self.GetCostWithoutVat();
    }

    /// <summary>
    /// Margin is profit over revenue. Revenue 100 and cost 80 give (100 - 80) / 100 = 0.2. Zero
    /// revenue yields null instead of dividing by zero.
    /// </summary>
    public static decimal? GetProfitMargin(this IProfitCalculable self)
    {
        if (self is null)
        {
            throw new ArgumentNullException(nameof(self));
        }

        var totalSaleRevenueWithoutVat = self.GetRevenueWithoutVat().Amount;

        if (totalSaleRevenueWithoutVat == 0)
        {
            return null;
        }

        var totalSaleRevenueCostWithoutVat = self.GetCostWithoutVat().Amount;

        return (totalSaleRevenueWithoutVat - totalSaleRevenueCostWithoutVat) / totalSaleRevenueWithoutVat;
    }

    /// <summary>
    /// Same profit, divided by cost instead of revenue. Revenue 100 and cost 80 give 20 / 80 =
    /// 0.25. Null when cost is zero.
    /// </summary>
    public static decimal? GetRabat(this IProfitCalculable self)
    {
        if (self is null)
        {
            throw new ArgumentNullException(nameof(self));
        }

        var totalSaleRevenueWithoutVat = self.GetRevenueWithoutVat().Amount;
        var totalSaleRevenueCostWithoutVat = self.GetCostWithoutVat().Amount;

        if (totalSaleRevenueCostWithoutVat == 0)
        {
            return null;
        }

        return (totalSaleRevenueWithoutVat - totalSaleRevenueCostWithoutVat) / totalSaleRevenueCostWithoutVat;
    }
}
