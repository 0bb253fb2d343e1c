using Newtonsoft.Json;

namespace App.Device;

/// <summary>
/// One feature of a licence verification answer: its SKU and version, whether it is licensed and for which period,
/// and the alerts and error the service reports for it.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
internal sealed class JsonLicenseVerificationResultFeature
{
    [JsonProperty("sku", Required = Required.AllowNull)]
    public string Sku { get; set; } = string.Empty;

    [JsonProperty("isValid", Required = Required.AllowNull)]
    public bool IsValid { get; set; }

    [JsonProperty("version")]
    public string? Version { get; set; }

    [JsonProperty("validity")]
    public DateRange? Validity { get; set; }

    [JsonProperty("alerts")]
    public Alert[]? Alerts { get; set; }

    [JsonProperty("error")]
    public ErrorInfo? Error { get; set; }
}
