/*
 * Converts sequences of DTOs into the matching model collection types by calling each element's
 * ToModel and handing the results to the collection's constructor. Every method rejects a null
 * sequence up front. None is an iterator method, so that check runs at call time rather than on
 * first enumeration. The methods differ only in whether the converted elements are first collected
 * with ToList or passed on as a deferred query.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using CyroRex.mPOS.Core.Models;

namespace CyroRex.mPOS.Core.DTOs.Extensions
{
    public static class IEnumerableExtensions
    {
        /// <summary>
        /// An empty input passes the guard and gives the constructor an empty list.
        /// </summary>
        public static CashTransfers ToCashTransfers(this IEnumerable<CashTransferDto> dtoItems)
        {
            if (dtoItems == null) throw new ArgumentNullException(nameof(dtoItems));

            // ToList runs every ToModel call here, before the constructor sees the list, so
            // conversion errors surface in this method.
            return new CashTransfers(dtoItems.Select(i => i.ToModel()).ToList());
        }

        public static CompanyAddresses ToCompanyAddresses(this IEnumerable<CompanyAddressDto> dtoItems)
        {
            if (dtoItems == null) throw new ArgumentNullException(nameof(dtoItems));

            // The Select is passed unevaluated, so ToModel runs only when the constructor or later
            // code enumerates it, and each further enumeration builds fresh model objects.
            return new CompanyAddresses(dtoItems.Select(i => i.ToModel()));
        }

        public static CompanyBankAccounts ToCompanyBankAccounts(this IEnumerable<CompanyBankAccountDto> dtoItems)
        {
            if (dtoItems == null) throw new ArgumentNullException(nameof(dtoItems));

            // Same deferred pattern as ToCompanyAddresses.
            return new CompanyBankAccounts(dtoItems.Select(i => i.ToModel()));
        }

        public static CompanyContacts ToCompanyContacts(this IEnumerable<CompanyContactDto> dtoItems)
        {
            if (dtoItems == null) throw new ArgumentNullException(nameof(dtoItems));

            return new CompanyContacts(dtoItems.Select(i => i.ToModel()));
        }

        public static StockTakingItems ToStockTakingItems(this IEnumerable<StockTakingItemDto> dtoItems)
        {
            if (dtoItems == null) throw new ArgumentNullException(nameof(dtoItems));

            // Deferred like the company conversions; stock taking items and stock transfer items
            // and payments are not materialized here.
            return new StockTakingItems(dtoItems.Select(i => i.ToModel()));
        }

        public static StockTransferItems ToStockTransferItems(this IEnumerable<StockTransferItemDto> dtoItems)
        {
            if (dtoItems == null) throw new ArgumentNullException(nameof(dtoItems));

            return new StockTransferItems(dtoItems.Select(i => i.ToModel()));
        }

        public static StockTransferPayments ToStockTransferPayments(this IEnumerable<StockTransferPaymentDto> dtoItems)
        {
            if (dtoItems == null) throw new ArgumentNullException(nameof(dtoItems));

            return new StockTransferPayments(dtoItems.Select(i => i.ToModel()));
        }

        public static TicketItems ToTicketItems(this IEnumerable<TicketItemDto> dtoItems)
        {
            if (dtoItems == null) throw new ArgumentNullException(nameof(dtoItems));

            // Materialized with ToList, like ToCashTransfers; the ticket, VAT income and zone
            // conversions below follow the same eager pattern.
            return new TicketItems(dtoItems.Select(i => i.ToModel()).ToList());
        }

        public static TicketPayments ToTicketPayments(this IEnumerable<TicketPaymentDto> dtoItems)
        {
            if (dtoItems == null) throw new ArgumentNullException(nameof(dtoItems));

            return new TicketPayments(dtoItems.Select(i => i.ToModel()).ToList());
        }

        public static VatIncomes ToVatIncomes(this IEnumerable<VatIncomeDto> dtoItems)
        {
            if (dtoItems == null) throw new ArgumentNullException(nameof(dtoItems));

            return new VatIncomes(dtoItems.Select(i => i.ToModel()).ToList());
        }

        public static ZoneItems ToZoneItems(this IEnumerable<ZoneItemDto> dtoItems)
        {
            if (dtoItems == null) throw new ArgumentNullException(nameof(dtoItems));

            return new ZoneItems(dtoItems.Select(i => i.ToModel()).ToList());
        }

        public static OrderItemEndpoints ToOrderItemEndpoints(this IEnumerable<OrderItemEndpointDto> dtoItems)
        {
            if (dtoItems == null) throw new ArgumentNullException(nameof(dtoItems));

            // The order item conversions (endpoints, status changes and items) pass deferred
            // queries again.
            return new OrderItemEndpoints(dtoItems.Select(i => i.ToModel()));
        }

        public static OrderItemEndpointStatusChanges ToOrderItemEndpointStatusChanges(
            this IEnumerable<OrderItemEndpointStatusChangeDto> dtoItems)
        {
            if (dtoItems == null) throw new ArgumentNullException(nameof(dtoItems));

            return new OrderItemEndpointStatusChanges(dtoItems.Select(i => i.ToModel()));
        }

        public static OrderItems ToOrderItems(this IEnumerable<OrderItemDto> dtoItems)
        {
            if (dtoItems == null) throw new ArgumentNullException(nameof(dtoItems));

            return new OrderItems(dtoItems.Select(i => i.ToModel()));
        }

        public static PluReceipt ToPluReceipt(this IEnumerable<PluReceiptItemDto> dtoItems)
        {
            if (dtoItems == null) throw new ArgumentNullException(nameof(dtoItems));

            // The PLU receipt and price history conversions materialize eagerly, so an element
            // that fails ToModel throws from this call.
            return new PluReceipt(dtoItems.Select(i => i.ToModel()).ToList());
        }

        public static PluPriceHistory ToPluPriceHistory(this IEnumerable<PluPriceHistoryItemDto> dtoItems)
        {
            if (dtoItems == null) throw new ArgumentNullException(nameof(dtoItems));

            // Element order is kept from the source sequence.
            return new PluPriceHistory(dtoItems.Select(i => i.ToModel()).ToList());
        }
    }
}
