/*
 * Holds a feature identifier and version for a verification request. It is either copied from a
 * FeatureRequest or created empty for deserialization.
 */
using CommunityToolkit.Diagnostics;
using Newtonsoft.Json;

namespace App.Device
{
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class Feature
    {
        private string _sku;

        private string? _version;

        [JsonProperty("sku", Required = Required.AllowNull)]
        public string Sku
        {
            get
            {
                return _sku;
            }
            set
            {
                _sku = value;
            }
        }

        /// <summary>
        /// Required.Always makes the version key mandatory with a non-null value, whereas sku only
        /// has to be present.
        /// </summary>
        [JsonProperty("version", Required = Required.Always)]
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

        public Feature()
        {
            // Sku starts as an empty string, while Version stays null until set.
            Sku = string.Empty;
        }

        public Feature(FeatureRequest feature)
        {
            // Throws if the source is null; otherwise sku and version are copied unchanged.
            Guard.IsNotNull(feature, "feature");
            Sku = feature.Sku;
            Version = feature.Version;
        }
    }
}
