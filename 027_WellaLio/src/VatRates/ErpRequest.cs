using System.Text.Json.Serialization;

namespace VatRates;

/// <summary>
/// The request that creates a payment transaction on the NOP server; the cash register's ERP sends only a comment.
/// </summary>
internal sealed class ErpRequest
{
    [JsonPropertyName("comment")]
    public string? Comment { get; set; }
}
