using Newtonsoft.Json;

namespace App.Device;

/// <summary>
/// The storage part of a licence verification answer: whether the storage is licensed, its customer warranty, and
/// the alerts and error the service reports for it.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
internal sealed class JsonResultStorage
{
    [JsonProperty("isValid", Required = Required.AllowNull)]
    public bool IsValid { get; set; }

    [JsonProperty("isInCustomerWarranty")]
    public bool? IsInCustomerWarranty { get; set; }

    [JsonProperty("customerWarranty")]
    public DateRange? CustomerWarranty { get; set; }

    [JsonProperty("alerts")]
    public Alert[]? Alerts { get; set; }

    [JsonProperty("error")]
    public ErrorInfo? Error { get; set; }
}
