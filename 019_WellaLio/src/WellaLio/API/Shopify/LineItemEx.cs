/*
 * Adds the current_quantity field to the library line item.
 */
using Newtonsoft.Json;
using ShopifySharp;

namespace WellaLio.API.Shopify
{
    public class LineItemEx : LineItem
    {
        [JsonProperty("current_quantity")]
        public long? CurrentQuantity { get; set; }
    }
}
