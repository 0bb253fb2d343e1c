/*
 * Error payload holding a message and an integer code. ToString and the debugger display both
 * format it as message followed by the code in parentheses, for example "M (7)".
 */
using System.Diagnostics;
using Newtonsoft.Json;

namespace App.Device
{
    [JsonObject(MemberSerialization.OptIn)]
    [DebuggerDisplay("{Message} ({Code})")]
    internal class ErrorInfo
    {
        /// <summary>
        /// Not initialized, so Message is null until it is set.
        /// </summary>
        private string _message;

        private int _code;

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

        [JsonProperty("code", Required = Required.AllowNull)]
        public int Code
        {
            get
            {
                return _code;
            }
            set
            {
                _code = value;
            }
        }

        public override string ToString()
        {
            return $"{Message} ({Code})";
        }
    }
}
