/*
 * Reads stock transfer rows (T210_PVP) for one stock, found in T200_Sklads by exact name or code,
 * and returns their delivery notes, an existence check or converted StockTransfer objects. Each
 * public method opens its own DataClasses1DataContext from the stored connection string and
 * materializes results with ToArray before the context is disposed. The two private query builders
 * return an empty queryable for an unknown stock, so callers get empty arrays or false rather than
 * an exception. The full path, GetStockTransfersByStock then ComposeStockTransfer, also loads each
 * transfer's movement items and wraps conversion failures in InvalidOperationException naming the
 * row id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CyroRex.KrosOmegaClient.Models;

namespace CyroRex.KrosOmegaClient.Repositories
{
    public class StockTransfersRepository
    {
        /// <summary>
        /// Only the string is kept; every call creates and disposes a fresh context, so no context
        /// outlives a single method call.
        /// </summary>
        private readonly string connectionString;

        public StockTransfersRepository(string connectionString)
        {
            // An empty string is rejected too, also with ArgumentNullException.
            if (string.IsNullOrEmpty(connectionString))
                throw new ArgumentNullException("connectionString");

            this.connectionString = connectionString;
        }


        /// <summary>
        /// Yields one C104_DodaciList value per transfer of the stock with this code, duplicates
        /// included; an unknown code yields an empty array.
        /// </summary>
        public string[] GetStockTransfersDeliveryNotesByStockCode(string stockCode)
        {
            using (var db = new DataClasses1DataContext(connectionString))
            {
                return GetStockTransfersQueryByStockCode(stockCode, db)
                    .Select(i => i.C104_DodaciList).ToArray();
            }
        }


        public string[] GetStockTransfersDeliveryNotesByStockName(string stockName)
        {
            using (var db = new DataClasses1DataContext(this.connectionString))
            {
                return GetStockTransfersQueryByStockName(stockName, db).Select(i => i.C104_DodaciList).ToArray();
            }
        }


        /// <summary>
        /// True only when a transfer of the named stock has exactly this delivery note; false for
        /// an unknown stock name.
        /// </summary>
        public bool ExistsByDeliveryNote(string stockName, string deliveryNoteName)
        {
            using (var db = new DataClasses1DataContext(connectionString))
            {
                return GetStockTransfersQueryByStockName(stockName, db).Any(i => i.C104_DodaciList == deliveryNoteName);
            }
        }


        /// <summary>
        /// Converts matches with ToStockTransfer(stockName) and does not go through
        /// ComposeStockTransfer, so no T211_Pohybies items are read on this path.
        /// </summary>
        public StockTransfer[] GetByDeliveryNote(string stockName, string deliveryNoteName)
        {
            using (var db = new DataClasses1DataContext(this.connectionString))
            {
                var rawStockTransfers = GetStockTransfersQueryByStockName(stockName, db).Where(i => i.C104_DodaciList == deliveryNoteName).ToArray();
                var result = new List<StockTransfer>(rawStockTransfers.Length);
                foreach (var rawStockTransfer in rawStockTransfers)
                {
                    var stockTransfer = rawStockTransfer.ToStockTransfer(stockName);
                    result.Add(stockTransfer);
                }

                return result.ToArray();
            }
        }


        /// <summary>
        /// SingleOrDefault throws if more than one stock has this name; no match gives an empty
        /// array, not null.
        /// </summary>
        public StockTransfer[] GetByStockName(string stockName)
        {
            StockTransfer[] result;

            using (var db = new DataClasses1DataContext(this.connectionString))
            {
                var rawStock = db.T200_Sklads.SingleOrDefault(i => i.C100_Nazov == stockName);
                if (rawStock != null)
                {
                    int rawStockId = rawStock.C000_ID.Value;
                    result = GetStockTransfersByStock(rawStock, db);
                }
                else
                {
                    result = new StockTransfer[0];
                }
            }

            return result;
        }


        /// <summary>
        /// Same as GetByStockName, but the stock is matched on C021_Kod.
        /// </summary>
        public StockTransfer[] GetByStockCode(string stockCode)
        {
            StockTransfer[] result;

            using (var db = new DataClasses1DataContext(this.connectionString))
            {
                var rawStock = db.T200_Sklads.SingleOrDefault(i => i.C021_Kod == stockCode);
                if (rawStock != null)
                {
                    int rawStockId = rawStock.C000_ID.Value;
                    result = GetStockTransfersByStock(rawStock, db);
                }
                else
                {
                    result = new StockTransfer[0];
                }
            }

            return result;
        }


        /// <summary>
        /// The stock lookup runs immediately, while the returned transfer query is only run when
        /// the caller enumerates it, so it must be used inside the same using block. The empty
        /// AsQueryable keeps the return type, so Select, Any and Where still chain on it.
        /// </summary>
        private IQueryable<T210_PVP> GetStockTransfersQueryByStockCode(string stockCode, DataClasses1DataContext db)
        {
            var rawStock = db.T200_Sklads.SingleOrDefault(i => i.C021_Kod == stockCode);
            IQueryable<T210_PVP> query;
            if (rawStock != null)
            {
                var rawStockId = rawStock.C000_ID;
                query = db.T210_PVPs.Where(i => i.C010_IDSklad == rawStockId);
            }
            else
            {
                query = Enumerable.Empty<T210_PVP>().AsQueryable();
            }

            return query;
        }


        /// <summary>
        /// Name-based twin of the code-based builder, used by
        /// GetStockTransfersDeliveryNotesByStockName, ExistsByDeliveryNote and GetByDeliveryNote.
        /// </summary>
        private IQueryable<T210_PVP> GetStockTransfersQueryByStockName(string stockName, DataClasses1DataContext db)
        {
            var rawStock = db.T200_Sklads.SingleOrDefault(i => i.C100_Nazov == stockName);
            IQueryable<T210_PVP> query;
            if (rawStock != null)
            {
                var rawStockId = rawStock.C000_ID;
                query = db.T210_PVPs.Where(i => i.C010_IDSklad == rawStockId);
            }
            else
            {
                query = Enumerable.Empty<T210_PVP>().AsQueryable();
            }

            return query;
        }


        /// <summary>
        /// A single transfer that fails to compose aborts the whole call; the wrapping exception
        /// names that transfer's C000_ID.
        /// </summary>
        private StockTransfer[] GetStockTransfersByStock(T200_Sklad rawStock, DataClasses1DataContext db)
        {
            var rawStockId = rawStock.C000_ID;
            var rawStockTransfers = db.T210_PVPs.Where(i => i.C010_IDSklad == rawStockId).ToArray();

            var result = new List<StockTransfer>(rawStockTransfers.Length);
            foreach (var rawStockTransfer in rawStockTransfers)
            {
                try
                {
                    var stockTransfer = ComposeStockTransfer(rawStockTransfer, rawStock, db);
                    result.Add(stockTransfer);
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException(string.Format("Cannot convert stock transfer (with id: '{0}') from database.", rawStockTransfer.C000_ID), ex);
                }

            }

            return result.ToArray();
        }


        /// <summary>
        /// Builds the header with ToStockTransfer(rawStock), then adds one item for each
        /// T211_Pohybies row whose C010_IDPVP equals the transfer id.
        /// </summary>
        private StockTransfer ComposeStockTransfer(T210_PVP rawStockTransfer, T200_Sklad rawStock, DataClasses1DataContext db)
        {
            if (rawStockTransfer == null)
                throw new ArgumentNullException("rawStockTransfer");

            if (db == null)
                throw new ArgumentNullException("db");

            var result = rawStockTransfer.ToStockTransfer(rawStock);

            var rawStockTransferId = rawStockTransfer.C000_ID;
            foreach (var rawItem in db.T211_Pohybies.Where(i => i.C010_IDPVP == rawStockTransferId).ToArray())
            {
                // A null card id or a card count other than one throws here, outside the item try,
                // so the error is wrapped by the caller with the transfer id rather than the item
                // id.
                var pluId = rawItem.C011_IDSkladKarta.Value;
                var rawStockCard = db.T201_SkladovaKartas.Single(i => i.C000_ID == pluId);
                // The outline is matched on the transfer id, so every item of one transfer
                // receives the same outline row, or null when there is none.
                var rawOutline = db.T011_Outlines.FirstOrDefault(i => i.C010_IDRodic == rawStockTransferId);
                try
                {
                    var item = rawItem.ToStockTransferItem(rawStockCard, rawOutline, null, null);
                    result.Items.Add(item);
                }
                catch (Exception ex)
                {
                    throw new InvalidOperationException(string.Format("Cannot convert stock transfer item (with id: '{0}') from database.", rawItem.C000_ID), ex);
                }
            }

            return result;
        }
    }
}
