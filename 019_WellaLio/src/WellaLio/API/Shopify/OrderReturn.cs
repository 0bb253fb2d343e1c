/*
 * JSON model of one Shopify order return; its Name and ClosedAt give the suffix of a refunded
 * order's external receipt id.
 */
using Newtonsoft.Json;
using ShopifySharp;
using System;
using System.Collections.Generic;

namespace WellaLio.API.Shopify
{
    public class OrderReturn : ShopifyObject
    {
        /// <summary>
        /// Used to pick the latest return; a null value sorts before any date.
        /// </summary>
        [JsonProperty("closed_at")]
        public DateTimeOffset? ClosedAt { get; set; }

        [JsonProperty("name")]
        public string? Name { get; set; }

        [JsonProperty("order_id")]
        public long? OrderId { get; set; }

        [JsonProperty("return_line_items")]
        public IEnumerable<ReturnLineItem>? ReturnLineItems { get; set; } = new List<ReturnLineItem>();
    }
}
