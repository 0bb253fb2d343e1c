/*
 * Parses text into an Interval<T>, either a bracketed range or a single value, and leaves value
 * conversion to the caller's parser delegate. A range is split by regex into bound symbols and
 * value tokens, and each symbol maps to Inclusive or Exclusive through the private char overload.
 * A bare value becomes a one-point inclusive interval. The exception is a DateTime or
 * DateTimeOffset at midnight, which widens to the whole day.
 */
using CyroRex.Math;
using System;
using System.Text.RegularExpressions;

namespace CyroRex.Portos.API.Helpers
{
    public static class IntervalHelper
    {
        public static bool TryParse<T>(string rawInterval, out Interval<T> result, IntervalValueTryParserDelegate<T> valueParser)
            where T : IComparable<T>, IEquatable<T>
        {
            if (string.IsNullOrEmpty(rawInterval)) throw new ArgumentException("Value can not be empty.", nameof(rawInterval));
            if (valueParser is null) throw new ArgumentNullException(nameof(valueParser));

            // Groups 2 and 6 are the bound symbols and groups 3 and 5 the value texts. The greedy
            // group 3 makes the split fall on the last comma, so "[1, 5)" gives "[", "1", "5" and
            // ")", and "[a,b,c]" gives min "a,b" and max "c".
            string intervalRegexText = "^(([\\<\\(\\[]{1})(.*)),[ ]?((.*)([\\>\\)\\]]{1}))$";
            var intervalRegexMatch = Regex.Match(rawInterval, intervalRegexText);
            IntervalValue<T>? min = null, max = null;
            // The out parameter is assigned before any early return, so it is null whenever false
            // is returned.
            result = null;

            if (intervalRegexMatch.Success)
            {
                string minTypeToken = intervalRegexMatch.Groups[2].Value;
                string maxTypeToken = intervalRegexMatch.Groups[6].Value;
                string minValueToken = intervalRegexMatch.Groups[3].Value;
                string maxValueToken = intervalRegexMatch.Groups[5].Value;

                // Empty tokens, as in "[,5]", still go to the parser, which decides whether they
                // are valid.
                if (!valueParser(minValueToken, out T minValue)) return false;
                if (!valueParser(maxValueToken, out T maxValue)) return false;

                // The regex admits only <([ on the left and >)] on the right, so the default
                // branch of the char overload is not reached from here.
                if (!TryParse(minTypeToken[0], out var minType)) return false;
                if (!TryParse(maxTypeToken[0], out var maxType)) return false;

                min = new IntervalValue<T>(minValue, minType);
                max = new IntervalValue<T>(maxValue, maxType);
            }
            else
            {
                if (!valueParser(rawInterval, out var value)) return false;

                if (value is DateTime)
                {
                    var dateTime = (DateTime)(object)value;
                    bool hasTimeComponent = dateTime.TimeOfDay != TimeSpan.Zero;
                    // A midnight value stands for the whole day: min is that midnight, inclusive,
                    // and max is the next midnight, exclusive. A value with a time of day skips
                    // this and falls through to the one-point case.
                    if (!hasTimeComponent)
                    {
                        T dayStart = (T)(object)dateTime;
                        T nextDayStart = (T)(object)dateTime.AddDays(1);
                        min = new IntervalValue<T>(dayStart, IntervalValueType.Inclusive);
                        max = new IntervalValue<T>(nextDayStart, IntervalValueType.Exclusive);
                    }
                }
                else if (value is DateTimeOffset)
                {
                    var dateTimeOffset = (DateTimeOffset)(object)value;
                    bool hasTimeComponent = dateTimeOffset.TimeOfDay != TimeSpan.Zero;
                    if (!hasTimeComponent)
                    {
                        T dayStart = (T)(object)dateTimeOffset;
                        T nextDayStart = (T)(object)dateTimeOffset.AddDays(1);
                        min = new IntervalValue<T>(dayStart, IntervalValueType.Inclusive);
                        max = new IntervalValue<T>(nextDayStart, IntervalValueType.Exclusive);
                    }
                }

                if (!min.HasValue && !max.HasValue)
                {
                    var intervalValue = new IntervalValue<T>(value, IntervalValueType.Inclusive);
                    min = intervalValue;
                    max = intervalValue;
                }
            }

            result = new Interval<T>
            {
                Minimum = min,
                Maximum = max
            };

            return true;
        }

        private static bool TryParse(char intervalValueTypeSymbol, out IntervalValueType type)
        {
            switch (intervalValueTypeSymbol)
            {
                case '<':
                case '>':
                case '[':
                case ']':
                    {
                        type = IntervalValueType.Inclusive;
                        return true;
                    }
                case '(':
                case ')':
                    {
                        type = IntervalValueType.Exclusive;
                        return true;
                    }
                default:
                    {
                        throw new FormatException("Unknown interval symbol.");
                    }
            }
        }
    }
}
