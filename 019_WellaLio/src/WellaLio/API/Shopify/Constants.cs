/*
 * Shared Shopify constants: the external-id prefix that receipt ids are built from, and the
 * payment gateway names with their Slovak display labels.
 */
using System;
using System.Collections.Generic;

namespace WellaLio.API.Shopify
{
    internal static class Constants
    {
        public const string ExtensionName = nameof(Shopify);



        public const string ExternalIdPrefix = "shopify-";

        public const string CashPaymentGatewayName = "cash";
        public const string GiftCardPaymentGatewayName = "gift_card";
        /// <summary>
        /// Lookups ignore case, so "Cash" and "cash" get the same label.
        /// </summary>
        public static readonly IReadOnlyDictionary<string, string> PaymentGatewayDisplayNames = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            [CashPaymentGatewayName] = "Hotovosť",
            [GiftCardPaymentGatewayName] = "Darčeková karta",
        };
    }
}
