// Stand-in for the unserved package ShopifySharp: only the payload models (and members) that part 019 reads.
// The members carry the snake_case names of Shopify's REST webhook payloads, read with Newtonsoft.Json.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace ShopifySharp
{
    public abstract class ShopifyObject
    {
        [JsonProperty("id")]
        public long? Id { get; set; }
    }

    public class Order : ShopifyObject
    {
        [JsonProperty("name")]
        public string? Name { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset? CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset? UpdatedAt { get; set; }

        [JsonProperty("processed_at")]
        public DateTimeOffset? ProcessedAt { get; set; }

        [JsonProperty("currency")]
        public string? Currency { get; set; }

        [JsonProperty("financial_status")]
        public string? FinancialStatus { get; set; }

        [JsonProperty("fulfillment_status")]
        public string? FulfillmentStatus { get; set; }

        [JsonProperty("location_id")]
        public long? LocationId { get; set; }

        [JsonProperty("payment_gateway_names")]
        public IEnumerable<string>? PaymentGatewayNames { get; set; }

        [JsonProperty("line_items")]
        public IEnumerable<LineItem>? LineItems { get; set; }

        [JsonProperty("fulfillments")]
        public IEnumerable<Fulfillment>? Fulfillments { get; set; }

        [JsonProperty("refunds")]
        public IEnumerable<Refund>? Refunds { get; set; }
    }

    public class LineItem : ShopifyObject
    {
        [JsonProperty("name")]
        public string? Name { get; set; }

        [JsonProperty("title")]
        public string? Title { get; set; }

        [JsonProperty("sku")]
        public string? SKU { get; set; }

        [JsonProperty("quantity")]
        public int? Quantity { get; set; }

        [JsonProperty("price")]
        public decimal? Price { get; set; }

        [JsonProperty("taxable")]
        public bool? Taxable { get; set; }

        [JsonProperty("gift_card")]
        public bool? GiftCard { get; set; }

        [JsonProperty("tax_lines")]
        public IEnumerable<TaxLine>? TaxLines { get; set; }

        [JsonProperty("discount_allocations")]
        public IEnumerable<DiscountAllocation>? DiscountAllocations { get; set; }
    }

    public class TaxLine
    {
        [JsonProperty("title")]
        public string? Title { get; set; }

        [JsonProperty("price")]
        public decimal? Price { get; set; }

        [JsonProperty("rate")]
        public decimal? Rate { get; set; }
    }

    public class DiscountAllocation
    {
        [JsonProperty("amount")]
        public string? Amount { get; set; }

        [JsonProperty("discount_application_index")]
        public int? DiscountApplicationIndex { get; set; }
    }

    public class Fulfillment : ShopifyObject
    {
        [JsonProperty("order_id")]
        public long? OrderId { get; set; }

        [JsonProperty("name")]
        public string? Name { get; set; }

        [JsonProperty("status")]
        public string? Status { get; set; }

        [JsonProperty("location_id")]
        public long? LocationId { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset? CreatedAt { get; set; }

        [JsonProperty("updated_at")]
        public DateTimeOffset? UpdatedAt { get; set; }

        /// <summary>The gateway's receipt: any JSON, read as a JObject.</summary>
        [JsonProperty("receipt")]
        public object? Receipt { get; set; }

        [JsonProperty("line_items")]
        public IEnumerable<LineItem>? LineItems { get; set; }
    }

    public class Refund : ShopifyObject
    {
        [JsonProperty("order_id")]
        public long? OrderId { get; set; }

        [JsonProperty("note")]
        public string? Note { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset? CreatedAt { get; set; }

        [JsonProperty("processed_at")]
        public DateTimeOffset? ProcessedAt { get; set; }

        [JsonProperty("refund_line_items")]
        public IEnumerable<RefundLineItem>? RefundLineItems { get; set; }

        [JsonProperty("transactions")]
        public IEnumerable<Transaction>? Transactions { get; set; }
    }

    public class RefundLineItem : ShopifyObject
    {
        [JsonProperty("line_item_id")]
        public long? LineItemId { get; set; }

        [JsonProperty("quantity")]
        public int? Quantity { get; set; }

        [JsonProperty("location_id")]
        public long? LocationId { get; set; }

        [JsonProperty("subtotal")]
        public decimal? Subtotal { get; set; }

        [JsonProperty("line_item")]
        public LineItem? LineItem { get; set; }
    }

    public class Transaction : ShopifyObject
    {
        [JsonProperty("order_id")]
        public long? OrderId { get; set; }

        [JsonProperty("amount")]
        public decimal? Amount { get; set; }

        [JsonProperty("currency")]
        public string? Currency { get; set; }

        [JsonProperty("gateway")]
        public string? Gateway { get; set; }

        [JsonProperty("kind")]
        public string? Kind { get; set; }

        [JsonProperty("status")]
        public string? Status { get; set; }

        [JsonProperty("source_name")]
        public string? SourceName { get; set; }

        [JsonProperty("location_id")]
        public long? LocationId { get; set; }

        [JsonProperty("created_at")]
        public DateTimeOffset? CreatedAt { get; set; }

        [JsonProperty("processed_at")]
        public DateTimeOffset? ProcessedAt { get; set; }
    }
}
