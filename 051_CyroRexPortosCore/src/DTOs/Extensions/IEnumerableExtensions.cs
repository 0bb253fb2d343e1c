/*
 * Converts sequences of transfer objects into their model collection types. Each method rejects a
 * null source, maps every item through its ToModel in input order, and passes the result to the
 * collection's constructor. Two styles are used: some methods materialize the mapped items with
 * ToList, so every conversion runs before construction, while the others pass the Select
 * projection unevaluated.
 */
using CyroRex.Portos.Core.Models;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CyroRex.Portos.Core.DTOs.Extensions
{
    public static class IEnumerableExtensions
    {
        public static CashTransfers ToCashTransfers(this IEnumerable<CashTransferDto> dtoItems)
        {
            // The check comes before Select so the exception names dtoItems rather than Select's
            // own source parameter; every method below opens with the same guard.
            if (dtoItems is null)
                throw new ArgumentNullException(nameof(dtoItems));

            // ToList converts every DTO at once, so a ToModel failure surfaces from this call and
            // the constructor receives a finished List.
            return new CashTransfers(dtoItems.Select(i => i.ToModel()).ToList());
        }

        public static CompanyAddresses ToCompanyAddresses(this IEnumerable<CompanyAddressDto> dtoItems)
        {
            if (dtoItems is null)
                throw new ArgumentNullException(nameof(dtoItems));

            // The projection is passed unevaluated: ToModel runs only when the sequence is
            // enumerated, and it runs again on each further enumeration.
            return new CompanyAddresses(dtoItems.Select(i => i.ToModel()));
        }

        public static CompanyBankAccounts ToCompanyBankAccounts(this IEnumerable<CompanyBankAccountDto> dtoItems)
        {
            if (dtoItems is null)
                throw new ArgumentNullException(nameof(dtoItems));

            // This is a lazy projection, as for addresses, so conversion errors appear on first
            // enumeration.
            return new CompanyBankAccounts(dtoItems.Select(i => i.ToModel()));
        }

        public static CompanyContacts ToCompanyContacts(this IEnumerable<CompanyContactDto> dtoItems)
        {
            if (dtoItems is null)
                throw new ArgumentNullException(nameof(dtoItems));

            // Lazy projection: ToModel runs on enumeration, not here.
            return new CompanyContacts(dtoItems.Select(i => i.ToModel()));
        }

        public static StockTakingItems ToStockTakingItems(this IEnumerable<StockTakingItemDto> dtoItems)
        {
            if (dtoItems is null)
                throw new ArgumentNullException(nameof(dtoItems));

            // Unevaluated projection, converted only when enumerated.
            return new StockTakingItems(dtoItems.Select(i => i.ToModel()));
        }

        public static StockTransferItems ToStockTransferItems(this IEnumerable<StockTransferItemDto> dtoItems)
        {
            if (dtoItems is null)
                throw new ArgumentNullException(nameof(dtoItems));

            // Lazy projection, so each enumeration repeats the conversion.
            return new StockTransferItems(dtoItems.Select(i => i.ToModel()));
        }

        public static StockTransferPayments ToStockTransferPayments(this IEnumerable<StockTransferPaymentDto> dtoItems)
        {
            if (dtoItems is null)
                throw new ArgumentNullException(nameof(dtoItems));

            // The projection is passed lazily, like the other stock transfer collection.
            return new StockTransferPayments(dtoItems.Select(i => i.ToModel()));
        }

        public static TicketItems ToTicketItems(this IEnumerable<TicketItemDto> dtoItems)
        {
            if (dtoItems is null)
                throw new ArgumentNullException(nameof(dtoItems));

            // Materialized with ToList, so all ticket items are converted before the constructor
            // runs.
            return new TicketItems(dtoItems.Select(i => i.ToModel()).ToList());
        }

        public static TicketPayments ToTicketPayments(this IEnumerable<TicketPaymentDto> dtoItems)
        {
            if (dtoItems is null)
                throw new ArgumentNullException(nameof(dtoItems));

            // Eager conversion through ToList, as for ticket items.
            return new TicketPayments(dtoItems.Select(i => i.ToModel()).ToList());
        }

        public static VatIncomes ToVatIncomes(this IEnumerable<VatIncomeDto> dtoItems)
        {
            if (dtoItems is null)
                throw new ArgumentNullException(nameof(dtoItems));

            // ToList converts every VAT income item up front.
            return new VatIncomes(dtoItems.Select(i => i.ToModel()).ToList());
        }

        public static ZoneItems ToZoneItems(this IEnumerable<ZoneItemDto> dtoItems)
        {
            if (dtoItems is null)
                throw new ArgumentNullException(nameof(dtoItems));

            // Eager: every zone item is converted before construction.
            return new ZoneItems(dtoItems.Select(i => i.ToModel()).ToList());
        }

        public static OrderItemEndpoints ToOrderItemEndpoints(this IEnumerable<OrderItemEndpointDto> dtoItems)
        {
            if (dtoItems is null)
                throw new ArgumentNullException(nameof(dtoItems));

            // Lazy projection: order item endpoints are converted only on enumeration.
            return new OrderItemEndpoints(dtoItems.Select(i => i.ToModel()));
        }

        public static OrderItemEndpointStatusChanges ToOrderItemEndpointStatusChanges(this IEnumerable<OrderItemEndpointStatusChangeDto> dtoItems)
        {
            if (dtoItems is null)
                throw new ArgumentNullException(nameof(dtoItems));

            // Unevaluated projection, so status changes are converted when enumerated.
            return new OrderItemEndpointStatusChanges(dtoItems.Select(i => i.ToModel()));
        }

        public static OrderItems ToOrderItems(this IEnumerable<OrderItemDto> dtoItems)
        {
            if (dtoItems is null)
                throw new ArgumentNullException(nameof(dtoItems));

            // Lazy projection, like the other order collections above.
            return new OrderItems(dtoItems.Select(i => i.ToModel()));
        }

        public static PluReceipt ToPluReceipt(this IEnumerable<PluReceiptItemDto> dtoItems)
        {
            if (dtoItems is null)
                throw new ArgumentNullException(nameof(dtoItems));

            // ToList builds every receipt item now, so conversion errors throw from this call.
            return new PluReceipt(dtoItems.Select(i => i.ToModel()).ToList());
        }

        public static PluImages ToPluImages(this IEnumerable<PluImageDto> dtoItems)
        {
            if (dtoItems is null)
                throw new ArgumentNullException(nameof(dtoItems));

            // Eager conversion into a List.
            return new PluImages(dtoItems.Select(i => i.ToModel()).ToList());
        }

        public static PluOrdering ToPluOrdering(this IEnumerable<PluOrderingItemDto> dtoItems)
        {
            if (dtoItems is null)
                throw new ArgumentNullException(nameof(dtoItems));

            // Materialized up front with ToList.
            return new PluOrdering(dtoItems.Select(i => i.ToModel()).ToList());
        }

        public static PluPurchaseTypes ToPluPurchaseTypes(this IEnumerable<PluPurchaseTypeDto> dtoItems)
        {
            if (dtoItems is null)
                throw new ArgumentNullException(nameof(dtoItems));

            // Every purchase type is converted before construction.
            return new PluPurchaseTypes(dtoItems.Select(i => i.ToModel()).ToList());
        }

        public static PluPriceHistory ToPluPriceHistory(this IEnumerable<PluPriceHistoryItemDto> dtoItems)
        {
            if (dtoItems is null)
                throw new ArgumentNullException(nameof(dtoItems));

            // Eager: price history items are converted in input order into a List.
            return new PluPriceHistory(dtoItems.Select(i => i.ToModel()).ToList());
        }        
    }
}
