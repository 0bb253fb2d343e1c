/*
 * Maps an alert from a verification response to and from JSON. Only members marked JsonProperty
 * take part, and the type is written as its enum name rather than a number. ToString joins the
 * type, the message and an optional code.
 */
using System.Diagnostics;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using WellaLio;

namespace App.Device
{
    [JsonObject(MemberSerialization.OptIn)]
    [DebuggerDisplay("{Type}: {Message}")]
    internal class Alert
    {
        /// <summary>
        /// Starts empty, so an alert built in code has a non-null message until a null is assigned.
        /// </summary>
        private string _message = string.Empty;

        [JsonProperty("type", Required = Required.AllowNull)]
        [JsonConverter(typeof(StringEnumConverter))]
        public LicenseVerificationResultAlertType Type { get; set; }

        [JsonProperty("message", Required = Required.AllowNull)]
        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
            }
        }

        [JsonProperty("code")]
        public int? Code { get; set; }

        [JsonProperty("priority")]
        public int? Priority { get; set; }

        /// <summary>
        /// The callToAction key may be absent, and CallToAction then stays null.
        /// </summary>
        [JsonProperty("callToAction", Required = Required.Default)]
        public CallToAction? CallToAction { get; set; }

        public override string ToString()
        {
            string result = $"{Type}: {Message}";
            // The code is appended only when present. For example, a type T, message M and code 5
            // give "T: M (5)", while with no code the result is just "T: M".
            if (Code.HasValue)
            {
                result += $" ({Code})";
            }

            return result;
        }
    }
}
