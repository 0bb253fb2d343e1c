/*
 * Pairs a name with a URL for an alert. Both keys must be present in JSON, but either value may be
 * null.
 */
using System;
using Newtonsoft.Json;

namespace App.Device
{
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class CallToAction
    {
        /// <summary>
        /// Neither field is initialized, so Name and Url are null until set.
        /// </summary>
        private string _vendorName;

        private Uri _url;

        [JsonProperty("name", Required = Required.AllowNull)]
        public string Name
        {
            get
            {
                return _vendorName;
            }
            set
            {
                _vendorName = value;
            }
        }

        [JsonProperty("url", Required = Required.AllowNull)]
        public Uri Url
        {
            get
            {
                return _url;
            }
            set
            {
                _url = value;
            }
        }
    }
}
