/*
 * Derives profit figures from any IProfitCalculable using its revenue and cost without VAT:
 * absolute profit, margin on revenue and markup on cost. The two ratio methods return null instead
 * of dividing by zero.
 */
using System;

using CyroRex.Math;

namespace CyroRex.Portos.Link.ExportModules.SaleStats.Models
{
    internal static class IProfitCalculableExtensions
    {
        public static Money GetProfit(this IProfitCalculable self)
        {
            if (self is null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            return self.GetRevenueWithoutVat() - self.GetCostWithoutVat();
        }

        /// <summary>
        /// Profímna marža je podiel zisku na výnosoch (čistom obrate).
        /// </summary>
        public static decimal? GetProfitMargin(this IProfitCalculable self)
        {
            if (self is null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            var revenue = self.GetRevenueWithoutVat().Amount;

            // Example: revenue 100 and cost 80 give (100 - 80) / 100 = 0.2. Zero revenue returns
            // null, and cost is then never read.
            if (revenue == decimal.Zero)
            {
                return null;
            }

            var cost = self.GetCostWithoutVat().Amount;

            return (revenue - cost) / revenue;
        }

        /// <summary>
        /// Rabat označuje, o koľko stúpol predajný výnos voči obstarávacím nákladom (rábatová marža).
        /// </summary>
        public static decimal? GetRabat(this IProfitCalculable self)
        {
            if (self is null)
            {
                throw new ArgumentNullException(nameof(self));
            }

            var revenue = self.GetRevenueWithoutVat().Amount;
            var cost = self.GetCostWithoutVat().Amount;

            // With the same figures, rabat is (100 - 80) / 80 = 0.25. Zero cost returns null.
            if (cost == decimal.Zero)
            {
                return null;
            }

            return (revenue - cost) / cost;
        }
    }
}
