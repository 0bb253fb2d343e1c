/*
 * Reads and writes nullable dates as date-only JSON strings, giving each parsed date a fixed time
 * of day. A format enum member is resolved to its EnumMember pattern by reflection, and a
 * time-of-day choice is mapped to a TimeSpan. The private constructor validates both, and they
 * then stay fixed for the converter's lifetime. DateRange applies it with start-of-day and
 * end-of-day offsets.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using Newtonsoft.Json;
using WellaLio.Resources;

namespace App.Device
{
    internal sealed class NullableDateConverter : JsonConverter<DateTime?>
    {
        public enum DateFormat
        {
            /// <summary>
            /// The EnumMember text is the pattern actually used for parsing and formatting; a
            /// member without it makes construction throw.
            /// </summary>
            [EnumMember(Value = "yyyy-MM-dd")]
            IsoDate
        }

        public enum TimeOffset
        {
            StartOfDay,
            Noon,
            EndOfDay
        }

        internal const DateFormat DefaultFormat = DateFormat.IsoDate;

        internal const TimeOffset DefaultOffset = TimeOffset.Noon;

        internal static readonly TimeSpan MinOffset = TimeSpan.Zero;

        internal static readonly TimeSpan HalfDayOffset = TimeSpan.FromHours(12.0);

        /// <summary>
        /// Last instant of a day: 24 hours minus 1 tick is 23:59:59.9999999, which stays on the
        /// same date.
        /// </summary>
        internal static readonly TimeSpan MaxOffset = TimeSpan.FromHours(24.0) - TimeSpan.FromTicks(1L);

        private readonly string _format;

        private readonly TimeSpan _time;

        public string Format => _format;

        public TimeSpan Time => _time;

        public NullableDateConverter()
            : this(DefaultFormat, DefaultOffset)
        {
        }

        public NullableDateConverter(DateFormat format)
            : this(format, DefaultOffset)
        {
        }

        public NullableDateConverter(TimeOffset date)
            : this(DefaultFormat, date)
        {
        }

        /// <summary>
        /// Both enum arguments are converted first. An undefined format therefore throws
        /// InvalidOperationException and an undefined offset throws NotSupportedException, before
        /// the range check runs.
        /// </summary>
        public NullableDateConverter(DateFormat format, TimeOffset date)
            : this(GetFormatValue(format), GetDateTimeValue(date))
        {
        }

        private NullableDateConverter(string format, TimeSpan time)
        {
            if (string.IsNullOrEmpty(format))
            {
                throw new ArgumentException(StringResources.Lang0078, "format");
            }

            // Limits the time to 00:00 through 23:59:59.9999999, so adding it to a date's midnight
            // never moves to the next date.
            if (time < MinOffset || time > MaxOffset)
            {
                throw new ArgumentOutOfRangeException(StringResources.Lang0079, "time");
            }

            _format = format;
            _time = time;
        }

        public override void WriteJson(JsonWriter writer, DateTime? value, JsonSerializer serializer)
        {
            if (!value.HasValue)
            {
                writer.WriteNull();
            }
            else
            {
                // The value is converted to UTC before formatting. A local time shortly after
                // midnight in a zone ahead of UTC can therefore be written as the previous date.
                writer.WriteValue(value.Value.ToUniversalTime().ToString(Format, CultureInfo.InvariantCulture));
            }
        }

        public override DateTime? ReadJson(JsonReader reader, Type objectType, DateTime? existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // A JSON null gives null only when objectType is a Nullable<>; for any other target it
            // falls through to the exception below.
            if (reader.TokenType == JsonToken.Null && IsNullableType(objectType))
            {
                return null;
            }

            // Accepts only a string token that matches Format exactly under the invariant culture.
            // Other token types and unparsable strings reach the exception.
            if (reader.TokenType == JsonToken.String && DateTime.TryParseExact((string)reader.Value, Format, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal, out var result))
            {
                // The parsed time of day is dropped and replaced by the configured offset. With
                // EndOfDay, for example, midnight plus 23:59:59.9999999 is returned.
                return result.Date.Add(Time);
            }

            throw new JsonSerializationException(StringResources.Lang0080 + reader.TokenType + StringResources.Lang0081);
        }

        private static bool IsNullableType(Type t)
        {
            return Nullable.GetUnderlyingType(t) != null;
        }

        private static string GetFormatValue(DateFormat format)
        {
            // Finds the enum field named after the value and reads its EnumMember text; for
            // example, IsoDate resolves to "yyyy-MM-dd". A value with no matching field yields
            // null.
            string result = typeof(DateFormat).GetMember(format.ToString()).FirstOrDefault()?.GetCustomAttribute<EnumMemberAttribute>()?.Value;
            if (result == null)
            {
                throw new InvalidOperationException(StringResources.Lang0082);
            }

            return result;
        }

        private static TimeSpan GetDateTimeValue(TimeOffset assumption)
        {
            // StartOfDay maps to zero, Noon to 12 hours and EndOfDay to one tick short of 24
            // hours; any other value throws.
            return assumption switch
            {
                TimeOffset.StartOfDay => MinOffset, 
                TimeOffset.Noon => HalfDayOffset, 
                TimeOffset.EndOfDay => MaxOffset, 
                _ => throw new NotSupportedException(), 
            };
        }
    }
}
