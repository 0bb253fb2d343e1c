/*
 * Maps a derived unit-of-measure row into a StockItemDerivedUnitOfMeasurement, copying id, title
 * and quantity, and rejects a null row.
 */
using System;

namespace CyroRex.KrosOmegaClient.Models
{
    internal static class T038_MerneJednotky_OdvodeneExtensions
    {
        /// <summary>
        /// Treats a null C012_Predvolena as not default.
        /// </summary>
        internal static StockItemDerivedUnitOfMeasurement ToStockItemDerivedUnitOfMeasurement(this T038_MerneJednotky_Odvodene self)
        {
            if (self == null)
                throw new ArgumentNullException("self");


            StockItemDerivedUnitOfMeasurement result = new StockItemDerivedUnitOfMeasurement();

            result.ID = self.C000_ID;
            result.Title = self.C100_Nazov;
            // A null C101_Pocet stays null through the nullable cast.
            result.Quantity = (decimal?)self.C101_Pocet;

            result.IsDefault = self.C012_Predvolena.GetValueOrDefault();


            return result;
        }
    }
}
