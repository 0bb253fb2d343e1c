/*
 * Date span read from and written as date-only strings. The start is moved to the first instant of
 * its day and the end to the last tick of its day. As a result, equal start and end strings still
 * cover one full day.
 */
using System;
using Newtonsoft.Json;

namespace App.Device
{
    [JsonObject(MemberSerialization.OptIn)]
    internal sealed class DateRange
    {
        private DateTime? _end;

        private DateTime? _start;

        [JsonProperty("start", Required = Required.Always)]
        [JsonConverter(typeof(NullableDateConverter), NullableDateConverter.TimeOffset.StartOfDay)]
        public DateTime? Start
        {
            get
            {
                return _start;
            }
            set
            {
                _start = value;
            }
        }

        /// <summary>
        /// End uses the EndOfDay offset, so any instant on the end date compares as inside the
        /// range.
        /// </summary>
        [JsonProperty("end", Required = Required.Always)]
        [JsonConverter(typeof(NullableDateConverter), NullableDateConverter.TimeOffset.EndOfDay)]
        public DateTime? End
        {
            get
            {
                return _end;
            }
            set
            {
                _end = value;
            }
        }
    }
}
