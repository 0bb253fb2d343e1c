/*
 * Deserialization target for a verification response. A process time and a storage result must
 * appear as keys, though either may be null. Feature results and alerts may be missing entirely.
 */
using System;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace App.Device
{
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class ApiResponse
    {
        private DateTime _processTime;

        /// <summary>
        /// A new response starts with an empty storage result; an explicit JSON null still
        /// overwrites it.
        /// </summary>
        private JsonResultStorage _storage = new JsonResultStorage();

        private Collection<JsonLicenseVerificationResultFeature>? _features;

        private Alert[]? _alerts;

        [JsonProperty("processTime", Required = Required.AllowNull)]
        public DateTime ProcessTime
        {
            get
            {
                return _processTime;
            }
            set
            {
                _processTime = value;
            }
        }

        [JsonProperty("storage", Required = Required.AllowNull)]
        public JsonResultStorage Storage
        {
            get
            {
                return _storage;
            }
            set
            {
                _storage = value;
            }
        }

        /// <summary>
        /// With no Required setting, a missing features key leaves this null, so callers must check
        /// it before enumerating.
        /// </summary>
        [JsonProperty("features")]
        public Collection<JsonLicenseVerificationResultFeature>? Features
        {
            get
            {
                return _features;
            }
            set
            {
                _features = value;
            }
        }

        /// <summary>
        /// Alerts may likewise be absent and then remain null rather than an empty array.
        /// </summary>
        [JsonProperty("alerts")]
        public Alert[]? Alerts
        {
            get
            {
                return _alerts;
            }
            set
            {
                _alerts = value;
            }
        }
    }
}
