/*
 * Collapses the items of sales tickets into one row per distinct product line. Add(Ticket) passes
 * each ticket item, with that ticket's discount rate, to Add(TicketItem, DiscountRate). That
 * method builds a PluSalesItem, attaches the extra codes found in the catalogue given to the
 * constructor, and either merges it into the first existing row that PluSalesItem.CanMergeWith
 * accepts or appends it. Enumeration returns the rows in the order their first item was added.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using CyroRex.Portos.Core.Models;

namespace CyroRex.Portos.Link.ExportModules.Sale.Services.CSV.Models;

internal sealed class PluSalesCollection : IEnumerable<PluSalesItem>
{
    /// <summary>
    /// Catalogue searched for a PLU's extra codes; this class only reads it.
    /// </summary>
    private readonly IReadOnlyCollection<Plu> plus;

    private readonly IList<PluSalesItem> items;

    public PluSalesCollection(IReadOnlyCollection<Plu> plus)
    {
        this.plus = plus ?? throw new ArgumentNullException(nameof(plus));
        items = new List<PluSalesItem>();
    }

    public void Add(Ticket ticket)
    {
        if (ticket is null)
        {
            throw new ArgumentNullException(nameof(ticket));
        }

        foreach (TicketItem ticketItem in ticket.Items)
        {
            Add(ticketItem, ticket.DiscountRate);
        }
    }

    public void Add(TicketItem ticketItem, DiscountRate ticketDiscountRate)
    {
        if (ticketItem is null)
        {
            throw new ArgumentNullException(nameof(ticketItem));
        }

        var salesItemPlu = ticketItem.Plu;
        // Anonymous PLUs skip the catalogue lookup; if the lookup yields nothing, codes is null
        // and the row's Codes stays null.
        var codes = salesItemPlu.IsAnonymous == false
            ? plus.FirstOrDefault(new PluId(salesItemPlu.Code, salesItemPlu.StockName))?.Codes
            : null;

        // Codes are joined with " | ", so ["A", "B"] becomes "A | B"; the total taken here already
        // has the ticket discount applied.
        var item = new PluSalesItem()
        {
            ArticleCategoryLabel = salesItemPlu.ArticleCategoryLabel,
            Code = salesItemPlu.Code,
            Codes = codes is not null ? string.Join(" | ", codes) : null,
            Name = salesItemPlu.Name,
            Quantity = ticketItem.Quantity.Amount,
            QuantityUnit = ticketItem.Quantity.Unit,
            StockName = salesItemPlu.StockName,
            TotalPriceNettoWithVat = ticketItem.GetTotalPriceAfterDiscountIncludingVat(ticketDiscountRate).Amount,
            Type = salesItemPlu.Type,
            VatRate = salesItemPlu.VatInfo.Rate
        };

        // Linear search over the rows so far: two items of the same product, 2 pieces totalling 10
        // and 3 pieces totalling 15, end up as one row with Quantity 5 and total 25.
        var existingItem = items.FirstOrDefault(i => i.CanMergeWith(item));
        if (existingItem is not null)
        {
            existingItem.Merge(item);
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
