/*
 * JSON model of one line in a Shopify return, naming the returned order or fulfillment line, the
 * quantity, the reason and the kind of return.
 */
using Newtonsoft.Json;
using ShopifySharp;

namespace WellaLio.API.Shopify
{
    public class ReturnLineItem : ShopifyObject
    {
        /// <summary>
        /// Both line ids are nullable; a line can carry either.
        /// </summary>
        [JsonProperty("fulfillment_line_item_id")]
        public long? FulfillmentLineItemId { get; set; }

        [JsonProperty("line_item_id")]
        public long? LineItemId { get; set; }

        [JsonProperty("quantity")]
        public int? Quantity { get; set; }

        [JsonProperty("return_reason")]
        public string? ReturnReason { get; set; }

        [JsonProperty("return_reason_note")]
        public string? ReturnReasonNote { get; set; }

        [JsonProperty("type")]
        public string? Type { get; set; }  // RETURN, REFUND_ONLY, EXCHANGE
    }
}
