using App.RegistrationSync;
using Newtonsoft.Json;

namespace LicenseVerification;

/// <summary>
/// An entry written to a Swissbit card: its payload (see PayloadBase) and the card's state after it.
/// </summary>
internal abstract class ModelBase
{
    [JsonProperty("s")]
    public EntryState State { get; set; } = null!;
}
