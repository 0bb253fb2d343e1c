/*
 * Holds the time-validation settings as three durations and a flag. Each duration setter rejects
 * any value that fails the IsNonZeroDuration check. The constructor goes through those setters, so
 * every stored value has passed that check. The defaults are one second, one hour and five
 * seconds.
 */
using System;

namespace WellaLio.Configuration
{
    public sealed class DateTimeProviderConfiguration
    {
        private const bool DefaultValidateTime = true;
        private const int DefaultTimeShiftThresholdMilliseconds = 1000;
        /// <summary>
        /// 3,600,000 ms is 60 × 60 × 1000, which is one hour.
        /// </summary>
        private const int DefaultServerTimeThresholdMilliseconds = 3_600_000;
        private const int DefaultRequestTimeoutMilliseconds = 5000;

        /// <summary>
        /// These backing fields are written only after the check in their setter passes.
        /// </summary>
        private TimeSpan timeShiftThreshold;
        private TimeSpan serverTimeThreshold;
        private TimeSpan requestTimeout;

        public DateTimeProviderConfiguration()
        {
            ValidateTime = DefaultValidateTime;
            TimeShiftThreshold = TimeSpan.FromMilliseconds(DefaultTimeShiftThresholdMilliseconds);
            ServerTimeThreshold = TimeSpan.FromMilliseconds(DefaultServerTimeThresholdMilliseconds);
            RequestTimeout = TimeSpan.FromMilliseconds(DefaultRequestTimeoutMilliseconds);
        }

        public bool ValidateTime { get; set; }

        public TimeSpan TimeShiftThreshold
        {
            get => timeShiftThreshold;
            set
            {
                // A failing value throws before the field changes, so the earlier threshold stays
                // in effect.
                if (value.IsNonZeroDuration() == false)
                    throw new ArgumentOutOfRangeException(nameof(value));

                timeShiftThreshold = value;
            }
        }

        public TimeSpan ServerTimeThreshold
        {
            get => serverTimeThreshold;
            set
            {
                if (value.IsNonZeroDuration() == false)
                    throw new ArgumentOutOfRangeException(nameof(value));

                serverTimeThreshold = value;
            }
        }

        public TimeSpan RequestTimeout
        {
            get => requestTimeout;
            set
            {
                if (value.IsNonZeroDuration() == false)
                    throw new ArgumentOutOfRangeException(nameof(value));

                requestTimeout = value;
            }
        }
    }
}
