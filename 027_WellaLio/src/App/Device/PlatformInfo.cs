/*
 * Describes the client platform in JSON. The operating system and processor architecture are
 * written as enum names and must be present as keys, while a description and a version are
 * optional. One constructor copies all four values from a ClientKind; the parameterless one leaves
 * defaults for deserialization.
 */
using System.Runtime.InteropServices;
using CommunityToolkit.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace App.Device
{
    [JsonObject(MemberSerialization.OptIn)]
    internal class PlatformInfo
    {
        /// <summary>
        /// Both enum fields hold their zero value until set, so a default instance serializes
        /// whichever names those zero values have.
        /// </summary>
        private WellaLio.OperatingSystem _platform;

        private Architecture _architecture;

        private string? _description;

        private string? _version;

        [JsonProperty("platform", Required = Required.AllowNull)]
        [JsonConverter(typeof(StringEnumConverter))]
        public WellaLio.OperatingSystem Platform
        {
            get
            {
                return _platform;
            }
            set
            {
                _platform = value;
            }
        }

        /// <summary>
        /// Architecture is the System.Runtime.InteropServices enum, so the names written are its
        /// member names, such as X64 or Arm64.
        /// </summary>
        [JsonProperty("architecture", Required = Required.AllowNull)]
        [JsonConverter(typeof(StringEnumConverter))]
        public Architecture Architecture
        {
            get
            {
                return _architecture;
            }
            set
            {
                _architecture = value;
            }
        }

        /// <summary>
        /// Description and version may be missing from the JSON, in which case they remain null.
        /// </summary>
        [JsonProperty("description", Required = Required.Default)]
        public string? Description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }

        [JsonProperty("version", Required = Required.Default)]
        public string? Version
        {
            get
            {
                return _version;
            }
            set
            {
                _version = value;
            }
        }

        public PlatformInfo()
        {
        }

        public PlatformInfo(ClientKind information)
        {
            // Throws if the source is null; otherwise the four values are copied one by one with
            // no conversion.
            Guard.IsNotNull(information, "information");
            Platform = information.Platform;
            Architecture = information.Architecture;
            Description = information.Description;
            Version = information.Version;
        }
    }
}
