using System;
using System.Linq;
using System.Linq.Expressions;
using CyroRex.KrosOmegaClient.Models;

namespace CyroRex.KrosOmegaClient.Repositories
{
    public class StocksRepository
    {
        private readonly string connectionString;


        public StocksRepository(string connectionString)
        {
            if (string.IsNullOrEmpty(connectionString))
                throw new ArgumentNullException("connectionString");

            this.connectionString = connectionString;
        }


        /// <summary>
        /// A null changedSince returns every card of the stock.
        /// </summary>
        public Stock GetStockByName(string name, DateTime? changedSince)
        {
            // Built as an expression tree so SingleOrDefault can translate the filter into the
            // database query instead of running it in memory.
            Expression<Func<T200_Sklad, bool>> lambda = row => row.C100_Nazov == name;
            return GetStock(lambda, changedSince);
        }

        public Stock GetStockByCode(string code, DateTime? changedSince)
        {
            Expression<Func<T200_Sklad, bool>> lambda = row => row.C021_Kod == code;
            return GetStock(lambda, changedSince);
        }


        private Stock GetStock(Expression<Func<T200_Sklad, bool>> expression, DateTime? changedSince)
        {
            Stock result;

            using (DataClasses1DataContext db = new DataClasses1DataContext(connectionString))
            {
                // Throws if more than one stock matches the expression.
                var rawStock = db.T200_Sklads.SingleOrDefault(expression);

                if (rawStock != null)
                {
                    try
                    {
                        result = ComposeStock(rawStock, db, changedSince);
                    }
                    catch (Exception ex)
                    {
                        // Errors already wrapped per stock item are wrapped again here, so the
                        // item's id, name and code appear in the InnerException message.
                        throw new InvalidOperationException("Stock database value cannot be processed.", ex);
                    }
                }
                else
                {
                    result = null;
                }
            }

            return result;
        }


        private Stock ComposeStock(T200_Sklad rawStock, DataClasses1DataContext db, DateTime? changedSince)
        {
            if (rawStock == null)
                throw new ArgumentNullException("rawStock");

            if (db == null)
                throw new ArgumentNullException("db");

            Stock result = rawStock.ToStock();
            int rawStockId = rawStock.C000_ID.Value;

            T201_SkladovaKarta[] rawStockItems;
            if (changedSince.HasValue)
            {
                // The filter runs in two stages: the database keeps cards whose year, month and
                // day columns fall on or after the date, then DateOfChange is compared in memory
                // with the full time. For 14:30 on some day, a card changed at 09:00 that day
                // passes the first stage and is dropped by the second. An Unspecified Kind is
                // treated as UTC by ToLocalTime.
                DateTime changedSinceDateTime = changedSince.Value.ToLocalTime();
                DateTime changedSinceDate = changedSinceDateTime.Date;

                rawStockItems = db.T201_SkladovaKartas
                    .Where(i => i.C010_IDSklad == rawStockId && new DateTime((int)i.C153_RokZmeny, (int)i.C152_MesZmeny, (int)i.C151_DenZmeny) >= changedSinceDate)
                    .ToArray()
                    .Where(i => i.DateOfChange >= changedSinceDateTime)
                    .ToArray();
            }
            else
            {
                rawStockItems = db.T201_SkladovaKartas.Where(i => i.C010_IDSklad == rawStockId).ToArray();
            }

            if (rawStockItems.Length > 0)
            {
                // The whole price table is read once, and only when there is at least one card;
                // each card then takes only the first row with its id.
                var rawPriceLevels = db.T202_PredajneCenies.ToArray();

                foreach (var rawStockItem in rawStockItems)
                {
                    try
                    {
                        int rawStockItemId = rawStockItem.C000_ID.Value;
                        var rawPriceLevel = rawPriceLevels.FirstOrDefault(i => i.C010_IDSkladKarta == rawStockItemId);

                        StockItem stockItem = ComposeStockItem(rawStockItem, rawPriceLevel, db);
                        result.Items.Add(stockItem);
                    }
                    catch (Exception ex)
                    {
                        throw new InvalidOperationException(string.Format("Cannot convert stock item (with id: '{0}', name: '{1}', code: '{2}') from database.", rawStockItem.C000_ID, rawStockItem.C100_Nazov, rawStockItem.C030_CisloKarty), ex);
                    }
                }
            }


            return result;
        }


        private StockItem ComposeStockItem(T201_SkladovaKarta rawStockItem, T202_PredajneCeny rawPriceLevel, DataClasses1DataContext db)
        {
            if (rawStockItem == null)
                throw new ArgumentNullException("rawStockItem");

            if (db == null)
                throw new ArgumentNullException("db");

            int rawStockItemId = rawStockItem.C000_ID.Value;

            StockItem result = StockItem.Create(rawStockItem);

            // A card with no price row gets an empty RetailPrices list rather than an error.
            if (rawPriceLevel != null)
            {
                try
                {
                    StockItemRetailPriceInfo priceInfo = rawPriceLevel.ToStockItemRetailPriceInfo();
                    result.RetailPrices.Add(priceInfo);
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException(string.Format("Cannot process retail price level."), ex);
                }
            }

            return result;
        }
    }
}
