/*
 * Aggregates ticket items into per-PLU sales rows. Each ticket item becomes a PluSalesItem priced
 * with its ticket's discount rate. A row that matches an existing row on every identifying field
 * is added into it instead of being appended. Non-anonymous PLUs get their extra codes from the
 * PLU list passed in at construction. Enumeration returns the rows in the order they were first
 * seen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CyroRex.mPOS.Core.Models;

namespace CyroRex.Portos.Link.ExportModules.Sale.Services.CSV.Models
{
    internal sealed class PluSalesCollection : IEnumerable<PluSalesItem>
    {
        private readonly IReadOnlyCollection<Plu> plus;
        private readonly IList<PluSalesItem> items;

        public PluSalesCollection(IReadOnlyCollection<Plu> plus)
        {
            this.plus = plus ?? throw new ArgumentNullException(nameof(plus));
            items = new List<PluSalesItem>();
        }

        public void Add(Ticket ticket)
        {
            if (ticket == null)
            {
                throw new ArgumentNullException(nameof(ticket));
            }

            foreach (TicketItem ticketItem in ticket.Items)
            {
                // The ticket-level discount rate is handed to every item so that each item's net
                // total is computed with it.
                Add(ticketItem, ticket.DiscountRate);
            }
        }

        public void Add(TicketItem ticketItem, decimal ticketDiscountRate)
        {
            if (ticketItem == null)
            {
                throw new ArgumentNullException(nameof(ticketItem));
            }

            TicketItemPlu plu = ticketItem.Plu;

            string codes;
            // Anonymous PLUs skip the lookup and always end up with null codes.
            if (!plu.IsAnonymous)
            {
                var pluId = new PluId(plu.Code, plu.StockName);
                // When no PLU in the list matches, the null-conditional turns that into null codes
                // rather than an error.
                PluCodes pluCodes = plus.FirstOrDefault(pluId)?.Codes;
                // Codes A and B are written as "A | B".
                codes = pluCodes != null ? String.Join(" | ", pluCodes) : null;
            }
            else
            {
                codes = null;
            }

            var item = new PluSalesItem()
            {
                ArticleCategoryLabel = plu.ArticleCategoryLabel,
                Code = (decimal)plu.Code,
                Codes = codes,
                Name = plu.Name,
                Quantity = ticketItem.Quantity.Amount,
                QuantityUnit = ticketItem.Quantity.Unit,
                StockName = plu.StockName,
                TotalPriceNettoWithVat = ticketItem.GetTotalPriceNetto(ticketDiscountRate).Amount,
                Type = plu.Type,
                VatRate = (decimal)plu.VatInfo.Rate
            };

            // A linear search over all rows so far. Codes is not part of the match, so a merged
            // row keeps the codes of its first item. Two items of the same PLU with quantities 1
            // and 2 and totals 10 and 20 become one row with quantity 3 and total 30.
            PluSalesItem canMergeWithItem = items.FirstOrDefault(i => i.CanMergeWith(item));

            if (canMergeWithItem != null)
            {
                canMergeWithItem.Merge(item);
            }
            else
            {
                items.Add(item);
            }
        }

        public IEnumerator<PluSalesItem> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
