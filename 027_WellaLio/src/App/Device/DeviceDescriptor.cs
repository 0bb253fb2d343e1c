/*
 * Describes a device as JSON with opt-in serialization: only the three attributed properties are
 * written, under the keys deviceId, os and runtimeVersion, and each is required on read, so a
 * missing or null key makes deserialization throw.
 */
using CommunityToolkit.Diagnostics;
using Newtonsoft.Json;

namespace App.Device;

/// <summary>
/// Device descriptor.
/// </summary>
[JsonObject(MemberSerialization.OptIn)]
internal sealed class DeviceDescriptor
{
    /// <summary>
    /// Fields start as empty instances, so a descriptor made with the parameterless constructor
    /// returns non-null values until its properties are set.
    /// </summary>
    private VersionedValue deviceId = new VersionedValue();
    private PlatformInfo operatingSystem = new PlatformInfo();
    private string runtimeVersion = string.Empty;

    public DeviceDescriptor()
    { }

    public DeviceDescriptor(ClientInfo deviceInfo)
    {
        // Throws for a null deviceInfo before any of its members is read.
        Guard.IsNotNull(deviceInfo, nameof(deviceInfo));

        DeviceId = new VersionedValue(deviceInfo.DeviceId);
        OperatingSystem = new PlatformInfo(deviceInfo.OperatingSystem);
        // Stored as text, so the JSON carries a string rather than a structured version.
        RuntimeVersion = deviceInfo.RuntimeVersion.ToString();
    }

    /// <summary>
    /// Device identifier.
    /// </summary>
    [JsonProperty("deviceId", Required = Required.Always)]
    public VersionedValue DeviceId
    {
        get { return deviceId; }
        set { deviceId = value; }
    }

    /// <summary>
    /// Operating system information.
    /// </summary>
    [JsonProperty("os", Required = Required.Always)]
    public PlatformInfo OperatingSystem
    {
        get { return operatingSystem; }
        set { operatingSystem = value; }
    }

    /// <summary>
    /// Runtime version.
    /// </summary>
    [JsonProperty("runtimeVersion", Required = Required.Always)]
    public string RuntimeVersion
    {
        get { return runtimeVersion; }
        set { runtimeVersion = value; }
    }
}
