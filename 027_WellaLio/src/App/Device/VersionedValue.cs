/*
 * Pairs a value with its version as JSON strings. It is built from a ProviderVersion by copying
 * the value and turning the version into text with ToString.
 */
using CommunityToolkit.Diagnostics;
using Newtonsoft.Json;
using VatRates;

namespace App.Device
{
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class VersionedValue
    {
        /// <summary>
        /// Both fields start empty, so a default instance writes empty strings unless a setter
        /// stores something else.
        /// </summary>
        private string _value = string.Empty;

        private string _version = string.Empty;

        [JsonProperty("value", Required = Required.AllowNull)]
        public string Value
        {
            get
            {
                return _value;
            }
            set
            {
                _value = value;
            }
        }

        [JsonProperty("version", Required = Required.AllowNull)]
        public string Version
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

        public VersionedValue()
        {
        }

        public VersionedValue(ProviderVersion formValue)
        {
            Guard.IsNotNull(formValue, "formValue");
            Value = formValue.Value;
            // The version is kept as text, so its format is whatever the source version type's
            // ToString produces.
            Version = formValue.Version.ToString();
        }
    }
}
