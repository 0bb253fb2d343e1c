/*
 * Order model that reads returns and line items carrying current_quantity from Shopify order JSON.
 */
using Newtonsoft.Json;
using ShopifySharp;
using System.Collections.Generic;

namespace WellaLio.API.Shopify
{
    public class OrderEx : Order
    {
        [JsonProperty("returns")]
        public IEnumerable<OrderReturn>? Returns { get; set; } = new List<OrderReturn>();

        /// <summary>
        /// Hides the base LineItems so the order's lines are deserialized as LineItemEx.
        /// </summary>
        [JsonProperty("line_items")]
        public new IEnumerable<LineItemEx>? LineItems { get; set; } = new List<LineItemEx>();
    }
}
